using System;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Settings of one framework cache: how entries expire (ExpirationTime in minutes) and the
    /// memory limits of the underlying memory cache (PollingInterval in seconds).
    /// </summary>
    public class FrameworkCacheConfig
    {
        public FrameworkCacheConfig(FrameworkCacheTypes cacheType, ExpirationType expiration, int expirationTime, int pollingInterval, int physicalMemoryLimitPer, int totalMemoryLimitMB)
        {
            CacheType = cacheType;
            Expiration = expiration;
            ExpirationTime = expirationTime;
            PollingInterval = pollingInterval;
            PhysicalMemoryLimitPer = physicalMemoryLimitPer;
            TotalMemoryLimitMB = totalMemoryLimitMB;
        }

        /// <summary>
        /// Raised after any setting changes.
        /// </summary>
        public event EventHandler Changed;

        public FrameworkCacheTypes CacheType { get; }

        public ExpirationType Expiration { get; private set; }

        public int ExpirationTime { get; private set; }

        public int PollingInterval { get; private set; }

        public int PhysicalMemoryLimitPer { get; private set; }

        public int TotalMemoryLimitMB { get; private set; }

        public void SetExpiration(ExpirationType expiration) => Set(() => Expiration = expiration);

        public void SetExpirationTime(int minutes) => Set(() => ExpirationTime = minutes);

        public void SetPollingInterval(int seconds) => Set(() => PollingInterval = seconds);

        public void SetPhysicalMemoryLimitPer(int percentage) => Set(() => PhysicalMemoryLimitPer = percentage);

        public void SetTotalMemoryLimitMB(int megabytes) => Set(() => TotalMemoryLimitMB = megabytes);

        internal FrameworkCacheConfig Copy(FrameworkCacheTypes cacheType) =>
            new FrameworkCacheConfig(cacheType, Expiration, ExpirationTime, PollingInterval, PhysicalMemoryLimitPer, TotalMemoryLimitMB);

        private void Set(Action change)
        {
            change();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
