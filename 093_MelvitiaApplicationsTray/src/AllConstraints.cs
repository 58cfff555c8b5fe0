/*
 * Builds the tray's start-up check from a per-user instance mutex and the shared elevated mutex,
 * plus a running-process check in an elevated process. These are combined in a compound
 * constraint, together with a message box and a function that turns a constraint into its "already
 * running" text. IsOkToRun only forwards to that compound constraint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Autodesk.Extensions;

using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Synchronization;

namespace Melvitia.Applications.Tray
{
	internal sealed class AllConstraints : IIsOkToRunConstraint
	{
		private readonly IIsOkToRunConstraint _compoundConstraintWithMessageBox;
		/// <summary>
		/// Read once in the constructor; it decides how the elevated mutex behaves and whether the
		/// process check is added.
		/// </summary>
		private readonly bool IsExecutingProcessElevated;
		public AllConstraints(ISynchronizationFactory synchronizationFactory, Dialogs.MessageBox.IMessageBox messageBox, IUserName username,
			IProcessInfoProvider processInfoProvider, IProcessMethods processMethods)
		{
			Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
			Check.IsNotNull(messageBox, nameof(messageBox));
			Check.IsNotNull(username, nameof(username));
			Check.IsNotNull(processInfoProvider, nameof(processInfoProvider));
			Check.IsNotNull(processMethods, nameof(processMethods));

			IsExecutingProcessElevated = DoIsExecutingProcessElevated(processInfoProvider);

			// Domain and user name scope the instance mutex. For example, domain DOM and user
			// user1 give Global\JalranixMelvitiaTray~DOM~user1, and a failed domain lookup gives
			// Global\JalranixMelvitiaTray~~user1. The Global\ prefix puts the name in the
			// namespace shared by all sessions.
			var domain = GetUserDomainName(username);
			var instanceMutexName = $@"Global\JalranixMelvitiaTray~{domain}~{username.UserName}";
			// One name for every user, so an elevated instance in any session blocks both elevated
			// and non-elevated starts.
			const string instanceMutexNameAdmin = @"Global\JalranixMelvitiaTray~Elevated";

			IIsOkToRunConstraint constraintMutexInstance = new MutexConstraint(synchronizationFactory, instanceMutexName);
			IIsOkToRunConstraint constraintMutexInstanceAdmin = new AdminMutexConstraint(synchronizationFactory, instanceMutexNameAdmin, IsExecutingProcessElevated);

			var constraints = new List<IIsOkToRunConstraint>(2)
			{
				constraintMutexInstance,
				constraintMutexInstanceAdmin
			};

			// Only an elevated process, including one whose elevation query failed, gets the
			// process check.
			if (IsExecutingProcessElevated)
			{
				IIsOkToRunConstraint checkProcessContraint = new CheckProcessesConstraint(processMethods);
				constraints.Add(checkProcessContraint);
			}

			_compoundConstraintWithMessageBox = new CompoundConstraintWithProductAlreadyRunningMessageBox(constraints, constraint =>
			{
				[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cannot be avoided")]
				static string GetMessageFromConstraint(IIsOkToRunConstraint constraint)
				{
					// Maps the constraint's type to its message text, and CheckProcessesConstraint
					// shares the elevated message. A null constraint throws ArgumentNullException
					// and any other type throws ArgumentException.
					switch (constraint)
					{
						case MutexConstraint _:
							return string.Format(CultureInfo.CurrentCulture, Tray.Properties.Resources.IsRunning, Branding.Properties.Resources.ProductName);
						case AdminMutexConstraint _:
							return string.Format(CultureInfo.CurrentCulture, Tray.Properties.Resources.IsRunningAdmin, Branding.Properties.Resources.ProductName);
						case CheckProcessesConstraint _:
							return string.Format(CultureInfo.CurrentCulture, Tray.Properties.Resources.IsRunningAdmin, Branding.Properties.Resources.ProductName);
						case null:
							throw new ArgumentNullException(nameof(constraint));
						default:
							throw new ArgumentException(@"Uknown Constraint", nameof(constraint));
					}
				}

				return GetMessageFromConstraint(constraint);
			}, messageBox);
		}

		private static string GetUserDomainName(IUserName username)
		{
			// Note: This can fail on netbios lookup failure e.g. when desktop is connected to a VPN.
			try
			{
				return username.UserDomainName;
			}
			catch (Exception e) when (e is PlatformNotSupportedException || e is InvalidOperationException)
			{
				return string.Empty;
			}
		}

		private static bool DoIsExecutingProcessElevated(IProcessInfoProvider processInfoProvider)
		{
			try
			{
				return processInfoProvider.IsExecutingProcessElevated;
			}
			catch (Win32Exception)
			{
				return true;
			}
		}


		public (IDisposable, bool) IsOkToRun()
		{
			return _compoundConstraintWithMessageBox.IsOkToRun();
		}


	}
}
