/*
 * Appointment counts and revenue for one associate, with a per-type breakdown. Counts are ints and
 * revenue figures decimals; each type entry pairs an appointment type's Id and Name with its
 * assigned count.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Associate.Models
{
    public class AssociateMetricAppointmentModel
    {
        public int Assigned {get;set;}
        public int Created {get;set;}
        public int Paid {get;set;}
        public int Unpaid {get; set;}
        
        public decimal RevenuePaid {get;set;}
        public decimal RevenueUnpaid {get;set;}
        
        public IEnumerable<AssociateMetricAppointmentTypeModel> Types {get;set;}

    }
    
    public class AssociateMetricAppointmentTypeModel
    {
        public string Id {get;set;}
        public string Name {get;set;}
        public int Assigned {get;set;}
    }
}
