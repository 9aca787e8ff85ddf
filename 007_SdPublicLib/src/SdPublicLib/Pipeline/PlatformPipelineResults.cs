/*
 * Result objects for pipeline get and bake steps. An untyped get result can be turned into a typed
 * one that keeps the same result code.
 */
namespace ElviDex.Public.Pipeline
{
    internal class PlatformPipelineGetResultUntyped : IPlatformPipelineGetResultUntyped
    {
        public PlatformPipelineGetResultUntyped(IPlatformPipelineDataCollectionUntyped collection, PlatformPipelineGetResultEnum result)
        {
            UntypedDataCollection = collection;
            Result = result;
        }

        public PlatformPipelineGetResultEnum Result { get; }
        public IPlatformPipelineDataCollectionUntyped UntypedDataCollection { get; }

        /// <summary>
        /// The cast is all or nothing: it returns false at the first item whose value is not a T,
        /// leaving result null. A null value also fails, since the is pattern never matches null.
        /// An empty collection succeeds with an empty typed collection. For values 1, 2 and "a"
        /// cast to int, the first two are copied and the third ends the cast with false.
        /// </summary>
        public bool TryCastTo<T>(out IPlatformPipelineGetResultGeneric<T> result)
        {
            result = null;
            var collection = new PlatformPipelineDataCollectionGeneric<T>();
            foreach (var item in UntypedDataCollection)
            {
                if (!(item.Value is T value))
                    return false;
                collection.Add(value, item.Attributes);
            }
            result = new PlatformPipelineGetResultGeneric<T>(collection, Result);
            return true;
        }
    }

    internal class PlatformPipelineGetResultGeneric<T> : IPlatformPipelineGetResultGeneric<T>
    {
        public PlatformPipelineGetResultGeneric(IPlatformPipelineDataCollectionGeneric<T> collection, PlatformPipelineGetResultEnum result)
        {
            DataCollection = collection;
            Result = result;
        }

        public PlatformPipelineGetResultEnum Result { get; }
        public IPlatformPipelineDataCollectionGeneric<T> DataCollection { get; }
    }

    internal class PlatformPipelineBakeResult : IPlatformPipelineBakeResult
    {
        public PlatformPipelineBakeResult(int numItems, string message)
        {
            NumItems = numItems;
            Message = message;
        }

        public int NumItems { get; }
        public string Message { get; }
    }
}
