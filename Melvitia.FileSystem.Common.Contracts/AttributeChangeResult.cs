namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// How one attribute of an item compares with the cached value: first seen, changed or
    /// unchanged. <see cref="Current"/> is the value to show now.
    /// </summary>
    public abstract class AttributeChangeResult<T>
    {
        private AttributeChangeResult(T current)
        {
            Current = current;
        }

        public T Current { get; }

        public abstract bool HasChanged { get; }

        public sealed class AttributeInitialized : AttributeChangeResult<T>
        {
            public AttributeInitialized(T current)
                : base(current)
            {
            }

            public override bool HasChanged => true;
        }

        public sealed class AttributeChanged : AttributeChangeResult<T>
        {
            public AttributeChanged(T current, T previous)
                : base(current)
            {
                Previous = previous;
            }

            public T Previous { get; }

            public override bool HasChanged => true;
        }

        public sealed class AttributeUnchanged : AttributeChangeResult<T>
        {
            public AttributeUnchanged(T current)
                : base(current)
            {
            }

            public override bool HasChanged => false;
        }
    }
}
