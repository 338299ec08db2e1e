/*
 * Named string-to-string dictionary; adds no behaviour beyond Dictionary<String,String>.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Shared.Validation
{
    public class ValidationState : Dictionary<String,String>
    {
        public ValidationState() { }
    }
}
