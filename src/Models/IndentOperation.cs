/*
 * Carries indent data in two shapes. IndentData flattens one indent into a single record: plants,
 * dates, truck type, vehicle counts, status, vendor and single-truck fields. This is the form the
 * indent RecyclerView adapters bind. IndentDetail instead pairs one T_IndentInfo with its list of
 * T_Indent_Description truck entries.
 */
using System;
using System.Collections.Generic;

namespace Truck_Planner.Models
{
    public class IndentData
    {
        public long IndentID { get; set; }
        public string SourcePlant { get; set; }
        public string DestinationPlant { get; set; }
        /// <summary>
        /// Displayed and passed to the details intents as dd/MM/yyyy text.
        /// </summary>
        public DateTime DispatchDate { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable; the declined list shows it as the declined date and blanks that text when it
        /// has no value.
        /// </summary>
        public DateTime? ModifiedDate { get; set; }
        public string TruckType { get; set; }
        public int ExpectedVehicle { get; set; }
        public int AcknowledgedVehicle { get; set; }
        public string IndentStatus { get; set; }
        public string Vendor { get; set; }
        public string VendorName { get; set; }
        public string TruckID { get; set; }
        public string DriverName { get; set; }
        public DateTime? ReportingTime { get; set; }
        public DateTime? GateInTime { get; set; }
        public DateTime? GateOutTime { get; set; }
        public string Delayed { get; set; }
    }

    public class IndentDetail
    {
        public T_IndentInfo IndentInfos { get; set; }
        public List<T_Indent_Description> IndentDescription { get; set; }
    }
}
