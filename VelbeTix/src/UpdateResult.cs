/*
 * Carries the outcome of an update check as settable properties: version, revision, changelog,
 * download and page links, and messages, with errors gathered in a list.
 */
using System.Collections.Generic;

namespace VelbeTix
{
    public class UpdateResult
    {
        #region Properties

        /// <summary>
        /// True only when ErrorList is non-null and has at least one entry, so setting ErrorList to
        /// null also reads as no errors.
        /// </summary>
        public bool HasErrors => ErrorList != null && ErrorList.Count > 0;

        /// <summary>
        /// Starts true and is not tied to ErrorList, so one instance can report both Updated and
        /// HasErrors.
        /// </summary>
        public bool Updated { get; set; } = true;

        public List<string> AddictionalData { get; set; } = new List<string>();

        public string FullDownloadUrl { get; set; } = "";

        public string ProductPage { get; set; } = "";
        public string HomeSite { get; set; } = "http://www.vendor.example";
        public string Version { get; set; } = "";
        public List<string> ErrorList { get; set; } = new List<string>();
        public string SuccessMessage { get; set; } = "";
        public string Changelog { get; set; } = "";
        public int NewRevision { get; set; }
        public string UpdateUrl { get; set; } = "";

        #endregion Properties
    }
}
