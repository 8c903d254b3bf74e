using System;
using System.Collections.Generic;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// Base class for RC exception data records
    /// </summary>
    public abstract class RCExceptionDataRecord
    {
        /// <summary>
        /// Enum is used as the record key so names come from fixed enumerations instead of free
        /// text.
        /// </summary>
        protected Enum _name;

        public RCExceptionDataRecord(Enum name)
        {
            _name = name;
        }
        public RCExceptionDataRecord()
        {
        }
        /// <summary>
        /// Record name
        /// </summary>
        public Enum Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Record value
        /// </summary>
        public abstract string ValueString { get; }
    }

    /// <summary>
    /// Type-specified record for double (float) data type
    /// </summary>
    public class RCExceptionDataDoubleRecord : RCExceptionDataRecord
    {
        private double _value;
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Formats with the current culture, so the decimal separator depends on the thread's
        /// culture.
        /// </summary>
        public override string ValueString
        {
            get { return Value.ToString(); }
        }
    };

    /// <summary>
    /// Type-specified record for string data type
    /// </summary>
    public class RCExceptionDataStringRecord : RCExceptionDataRecord
    {
        private string _value;
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Returns null when no value has been set.
        /// </summary>
        public override string ValueString
        {
            get { return Value; }
        }
    };

    /// <summary>
    /// Type-specified record for XML name type, which actually is enumeration type
    /// </summary>
    public class RCExceptionDataXMLNameRecord : RCExceptionDataRecord
    {
        private Enum _value;
        public Enum Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// Throws NullReferenceException if Value was never set, because ToString is called on it.
        /// </summary>
        public override string ValueString
        {
            get { return Value.ToString(); }
        }
    };

    /// <summary>
    /// Class for RC exception data
    /// Stores the list of exception data records
    /// The list can be empty
    /// </summary>
    public class RCExceptionData
    {
        //List of all data records
        private List<RCExceptionDataRecord> _data;

        /// <summary>
        /// Constructs empty data list
        /// </summary>
        public RCExceptionData()
        {
            _data = new List<RCExceptionDataRecord>();
        }

        /// <summary>
        /// Gets or sets the list of data records
        /// </summary>
        public List<RCExceptionDataRecord> Records
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public void AddRecord(Enum text, Enum value)
        {
            RCExceptionDataXMLNameRecord rcxmlnr = new RCExceptionDataXMLNameRecord { Name = text, Value = value };
            _data.Add(rcxmlnr);
        }

        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public void AddRecord(Enum text, string value)
        {
            RCExceptionDataStringRecord rcstrnr = new RCExceptionDataStringRecord { Name = text, Value = value };
            _data.Add(rcstrnr);
        }
        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public void AddRecord(Enum text, double value)
        {
            RCExceptionDataDoubleRecord rcdblnr = new RCExceptionDataDoubleRecord { Name = text, Value = value };
            _data.Add(rcdblnr);
        }
    };

    /// <summary>
    /// RC exception
    /// Follows the SDK rules for exceptions
    /// </summary>
    public class RCException : Exception, IRCException
    {
        /// <summary>
        /// Name of the function where exception occurred
        /// </summary>
        private Enum _methodName;

        /// <summary>
        /// Reference to the object that caused this exception
        /// </summary>
        private object _rcSolver;

        private RCExceptionData _data;

        private void init()
        {
            _data = new RCExceptionData();
        }

        public RCException(object rcSolver, String message, Exception exception) : base(message, exception)
        {
            _rcSolver = rcSolver;
            init();
        }

        public RCException(object rcSolver, String message) : base(message)
        {
            _rcSolver = rcSolver;
            init();
        }

        public RCException(object rcSolver)
        {
            _rcSolver = rcSolver;
            init();
        }

        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, Enum value)
        {
            _data.AddRecord(text, value);
        }

        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, String value)
        {
            _data.AddRecord(text, value);
        }
        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, double value)
        {
            _data.AddRecord(text, value);
        }

        /// <summary>
        /// Gets or sets the name of the function in which error occurs
        /// </summary>
        public virtual Enum MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }
        /// <summary>
        /// Gets the source of exception, i.e. reference to object of C++ class that caused the exception (or <see cref="Autodesk.CodeChecking.Concrete.RCSolver"/> object).
        /// </summary>
        public virtual object RCSolver
        {
            get { return this._rcSolver; }
            set { _rcSolver = value; }
        }
        /// <summary>
        /// Gets or sets data records list
        /// </summary>
        public virtual List<RCExceptionDataRecord> RCDataRecords
        {
            get { return _data.Records; }
            set { _data.Records = value; }
        }
    }

    /// <summary>
    /// RC Argument exception
    /// Follows the SDK rules for exceptions
    /// </summary>
    public class RCArgumentException : ArgumentException, IRCException
    {
        /// <summary>
        /// Name of the function where exception occurred
        /// </summary>
        private Enum _methodName;

        /// <summary>
        /// Reference to the object that caused this exception
        /// </summary>
        private object _rcSolver;

        private RCExceptionData _data;

        private void init()
        {
            _data = new RCExceptionData();
        }

        public RCArgumentException(object rcSolver, String message, String paramName, Exception exception) : base(message, paramName, exception)
        {
            _rcSolver = rcSolver;
            init();
        }

        public RCArgumentException(object rcSolver, String message, String paramName) : base(message, paramName)
        {
            _rcSolver = rcSolver;
            init();
        }

        public RCArgumentException(object rcSolver, String message) : base(message)
        {
            _rcSolver = rcSolver;
            init();
        }

        public RCArgumentException(object rcSolver)
        {
            _rcSolver = rcSolver;
            init();
        }

        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, Enum value)
        {
            _data.AddRecord(text, value);
        }

        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, String value)
        {
            _data.AddRecord(text, value);
        }
        /// <summary>
        /// Adds new 'name / value' record into the data list
        /// </summary>
        public virtual void AddRecord(Enum text, double value)
        {
            _data.AddRecord(text, value);
        }

        /// <summary>
        /// Gets or sets the name of the function in which error occurs
        /// </summary>
        public virtual Enum MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }
        /// <summary>
        /// Gets the source of exception, i.e. reference to object of C++ class that caused the exception (or <see cref="Autodesk.CodeChecking.Concrete.RCSolver"/> object).
        /// </summary>
        public virtual object RCSolver
        {
            get { return this._rcSolver; }
            set { _rcSolver = value; }
        }
        /// <summary>
        /// Gets or sets data records list
        /// </summary>
        public virtual List<RCExceptionDataRecord> RCDataRecords
        {
            get { return _data.Records; }
            set { _data.Records = value; }
        }
    }
}
