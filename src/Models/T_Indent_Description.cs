/*
 * One truck entry of an indent, linked by IndentID: truck ID, driver, license, contact number,
 * status, and optional reporting, gate-in and gate-out times.
 */
using System;

namespace Truck_Planner.Models
{
    public class T_Indent_Description
    {
        /// <summary>
        /// The truck details dialog builds new instances without setting this field, so it keeps
        /// its default of 0 there.
        /// </summary>
        public int T_Indent_DescriptionID { get; set; }
        public long IndentID { get; set; }
        public string TruckID { get; set; }
        public string DriverName { get; set; }
        public string DrivingLicense { get; set; }
        public string ContactNo { get; set; }
        public string TruckStatus { get; set; }
        public DateTime? ReportingTime { get; set; }
        public DateTime? GateInTime { get; set; }
        public DateTime? GateOutTime { get; set; }
    }
}
