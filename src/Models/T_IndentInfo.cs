/*
 * Destination, truck type and expected and acknowledged vehicle counts for an indent, linked by
 * IndentID; AcknowledgedOn is nullable and can stay empty.
 */
using System;

namespace Truck_Planner.Models
{
    public class T_IndentInfo
    {
        public int T_IndentInfoID { get; set; }
        public long IndentID { get; set; }
        public string DestinationPlant { get; set; }
        public string TruckType { get; set; }
        public int ExpectedVehicle { get; set; }
        public int AcknowledgedVehicle { get; set; }
        public DateTime? AcknowledgedOn { get; set; }
        public string AcknowledgedBy { get; set; }
    }
}
