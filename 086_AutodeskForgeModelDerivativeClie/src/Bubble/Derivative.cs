using System.Collections.Generic;

namespace Autodesk.Forge.Model.Derivative.Client.Bubble
{
    /// <summary>
    /// Represents a model derivative.
    /// </summary>
    public abstract class Derivative
    {
        /// <summary>
        /// Parses the derivative.
        /// </summary>
        public abstract void Parse();

        /// <summary>
        /// Gets the file path.
        /// </summary>
        public string FilePath { get; private set;}

        /// <summary>
        /// Gets the assets.
        /// </summary>
        public IList<string> Assets { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Derivative"/> class.
        /// </summary>
        /// <param name="path">The file path of the derivative.</param>
        protected Derivative(string path)
        {
            // The path is fixed at construction, while Assets starts empty and is filled by
            // subclasses.
            FilePath = path;
            Assets = new List<string>();
        }
    }
}
