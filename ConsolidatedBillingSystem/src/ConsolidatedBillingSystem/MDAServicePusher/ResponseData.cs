namespace ConsolidatedBillingSystem.MDAServicePusher
{
    /// <summary>
    /// Answer of the registration and collection services: a status code and message with the
    /// payload in ResponseObject.
    /// </summary>
    public class ResponseData<T>
    {
        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }

        /// <summary>
        /// Null when the service sent no payload.
        /// </summary>
        public T ResponseObject { get; set; }
    }
}
