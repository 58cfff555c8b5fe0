/*
 * Creates an update optimizer from a predicate telling which file paths support optimization.
 */
using System;
using Autodesk.Common.IO;

namespace Melvitia.Core.JobProcessor
{
	internal interface IUpdateFileJobOptimizerFactory
	{
		IUpdateFileJobOptimizer Create(Func<FilePath, bool> doesFileSupportOptimizationFunc);
	}
}
