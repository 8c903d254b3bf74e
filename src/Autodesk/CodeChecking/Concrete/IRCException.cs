/*
 * Members shared by both section exception kinds: records pairing an enum label with an enum,
 * string or number value, plus the failing method and solver.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// The members RCException and RCArgumentException share
    /// </summary>
    public interface IRCException
    {
        void AddRecord(Enum text, Enum value);
        void AddRecord(Enum text, String value);
        void AddRecord(Enum text, double value);
        Enum MethodName { get; set; }
        object RCSolver { get; set; }
        List<RCExceptionDataRecord> RCDataRecords { get; set; }
    }
}
