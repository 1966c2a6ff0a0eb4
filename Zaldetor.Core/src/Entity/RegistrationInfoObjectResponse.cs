/*
 * Wraps a registration lookup result: a status code and message plus one registration object, or a
 * list of them in the New variant.
 */
using System.Collections.Generic;

namespace Zaldetor.Core.Entity
{
    public class RegistrationInfoObjectResponse
    {
        public RegistrationInfoObjectResponse()
        {
        }
        public string Utin { get; set; }
        public string MerchantCode { get; set; }
        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public bool IsSuccessful
        {
            get
            {
                // Success only for the exact string "00"; null, "0" or " 00" give false, whatever
                // ResponseObject holds.
                return StatusCode == "00";
            }
        }
        public RegistrationInfoObject ResponseObject { get; set; }

    }

    public class RegistrationInfoObjectResponseNew
    {
        public RegistrationInfoObjectResponseNew()
        {
        }
        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public bool IsSuccessful
        {
            get
            {
                return StatusCode == "00";
            }
        }
        /// <summary>
        /// ResponseObject is null until assigned, even when IsSuccessful is true.
        /// </summary>
        public List<RegistrationInfoObject> ResponseObject { get; set; }
    }
}
