using System.Collections.Generic;

namespace TaldeNia
{
    public class ConversionResult
    {
        /// <summary>
        /// Success comes first, so a fresh result reads as a success until Convert sets Failure.
        /// </summary>
        public enum Status
        {
            Success,
            Failure
        }

        public Status ConversionStatus { get; set; }

        public string Error { get; set; }

        public List<string> Warnings { get; set; } = new List<string>();
    }
}
