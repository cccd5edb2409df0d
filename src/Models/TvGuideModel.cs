/*
 * Holds what a guide shows for one channel: its stream uri, logo and name, the current and next
 * programme with optional start and end times, a separator string for each time range, and a
 * stream list name.
 */
namespace AwesomeTVFree2.Models
{
    public  class TvGuideModel
    {
        public string Uri { get; set; }        
        public string Logo { get; set; }
        public string TvGuideChannelName { get; set; }     

        public string CurrentProgramName { get; set; }
        public string CurrentProgramDescription { get; set; }
        /// <summary>
        /// Null means the start time is not set; the end times and next-programme times follow the
        /// same rule.
        /// </summary>
        public DateTime? CurrentProgramStartTime { get; set; }
        public DateTime? CurrentProgramEndTime { get; set; }
        public string CurrentProgramTimeSeparator { get; set; }

        public string NextProgramName { get; set; }
        public DateTime? NextProgramStartTime { get; set; }
        public DateTime? NextProgramEndTime { get; set; }
        public string NextProgramTimeSeparator { get; set; }

        public string StreamListName { get; set; }     
    }
}
