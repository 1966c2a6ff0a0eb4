namespace ConsolidatedBillingSystem.MDAServicePusher
{
    /// <summary>
    /// Answer of the tax clearance (TaxSmart) service; the payload is in RecordResponseObject.
    /// </summary>
    public class TccResponseData<T>
    {
        public T RecordResponseObject { get; set; }
    }
}
