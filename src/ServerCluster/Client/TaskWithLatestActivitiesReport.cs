/*
 * Holds one flat report row: a company, its category, the date and subject of its scheduled task,
 * and three numbered slots for its latest activities.
 */
using System;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// A line of the report of companies with their scheduled task and their latest three activities.
    /// </summary>
    [Serializable]
    public class TaskWithLatestActivitiesReport
    {
        public string CompanyName { get; set; }
        public string CategoryName { get; set; }
        public DateTime TaskDate { get; set; }
        public string TaskSubject { get; set; }
        /// <summary>
        /// Slots 1 to 3 each hold an activity's date, user, firm contact and type. DateTime cannot
        /// be null, so an empty slot still carries a default date.
        /// </summary>
        public DateTime ActivityDate1 { get; set; }
        public string UserName1 { get; set; }
        public string FirmContact1 { get; set; }
        public string ActivityType1 { get; set; }
        public DateTime ActivityDate2 { get; set; }
        public string UserName2 { get; set; }
        public string FirmContact2 { get; set; }
        public string ActivityType2 { get; set; }
        public DateTime ActivityDate3 { get; set; }
        public string UserName3 { get; set; }
        public string FirmContact3 { get; set; }
        public string ActivityType3 { get; set; }
    }
}
