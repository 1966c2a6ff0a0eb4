/*
 * Wraps a result of type T with a status id and a message.
 */
namespace Zaldetor.Core.Models
{
    public class ResponseMessage<T>
    {
        public int StatusId { get; set; }
        public string StatusMessage { get; set; }

        public T RecordResponseObject { get; set; }
        /// <summary>
        /// Computed on each read: true only when StatusId equals 1. The default 0, or any other id
        /// such as 2, gives false.
        /// </summary>
        public bool IsSuccessful
        {
            get
            {
                return (StatusId == 1);
            }
        }
    }
}
