/*
 * Company-defined violation class with a trigger expression and a severity map; each
 * ViolationClassSeverity ties a measure and threshold to a severity, points and a comment
 * template.
 */
using System;
using System.Collections.Generic;

using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
    public class ViolationClass
    {
        public int ViolationClassId { get; set; }

        public Company Company { get; set; }
        public int CompanyId { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        // Calculation to determine the trigger
        public string Trigger { get; set; }

        /// <summary>
        /// SeverityMap is not initialized here, so it stays null until set or loaded.
        /// </summary>
        public List<ViolationClassSeverity> SeverityMap { get; set; }
    }

    public class ViolationClassSeverity
    {
        public int ViolationClassSeverityId { get; set; }

        public string Measure { get; set; }
        public decimal Threshhold { get; set; }
        public int Severity { get; set; }
        public int Points { get; set; }
        public string CommentTemplate { get; set; }
    }
}
