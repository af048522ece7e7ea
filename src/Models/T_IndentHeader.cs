/*
 * Header record of an indent keyed by IndentID: source plant, vendor, dispatch date, status, audit
 * fields and an Inactive flag.
 */
using System;

namespace Truck_Planner.Models
{
    public class T_IndentHeader
    {
        public long IndentID { get; set; }
        public string SourcePlant { get; set; }
        public string Vendor { get; set; }
        public DateTime DispatchDate { get; set; }
        public string IndentStatus { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedDate, so a header that was never modified can carry no value.
        /// </summary>
        public DateTime? ModifiedDate { get; set; }
        public bool Inactive { get; set; }
    }
}
