using System.Threading.Tasks;

namespace OSS_SDK
{
    public static class TaskExtensions
    {
        /// <summary>
        /// DurationInSeconds is converted to milliseconds before being passed to Wait.
        /// On timeout the result is default(T), such as null or 0, rather than an exception.
        /// </summary>
        public static Task<T> WithTimeout<T>(this Task<T> objTask, int DurationInSeconds)
        {
            return Task.Factory.StartNew<T>(() =>
            {
                if (objTask.Wait(DurationInSeconds * 1000)) return objTask.Result;
                return default(T);
            });
        }
    }
}
