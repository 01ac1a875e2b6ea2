/*
 * Exception types of the data layer. AvDataException and its three subclasses each carry the
 * DataField that broke a rule, with a message built from the field's FieldName, and from its
 * MaxLength for an overflow. AvValidationException gathers a list of them for one operation on one
 * table and joins their messages into its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Advent.Data.Core
{
    public class AvAppDataServerNotInitializedException : Exception
    {
        public AvAppDataServerNotInitializedException()
            : base("The application data server is not initialized.")
        {
        }
    }

    public class AvLoadFailedException : Exception
    {
        public AvLoadFailedException(string tableName)
            : base(string.Format("No data could be loaded from {0}.", tableName))
        {
        }
    }

    public class AvDataException : Exception
    {
        public AvDataException(DataField field, string message)
            : base(message)
        {
            DataField = field;
        }

        public DataField DataField { get; private set; }
    }

    public class AvMissingDataException : AvDataException
    {
        /// <summary>
        /// field must not be null, because its FieldName is read while the message is built, before
        /// the base constructor runs.
        /// </summary>
        public AvMissingDataException(DataField field)
            : base(field, string.Format("{0} must have a value.", field.FieldName))
        {
        }
    }

    public class AvInvalidDataException : AvDataException
    {
        public AvInvalidDataException(DataField field)
            : base(field, string.Format("{0} holds an invalid value.", field.FieldName))
        {
        }
    }

    public class AvDataOverflowException : AvDataException
    {
        public AvDataOverflowException(DataField field)
            : base(field, string.Format("{0} is longer than {1} characters.", field.FieldName, field.MaxLength))
        {
        }
    }

    public class AvValidationException : Exception
    {
        /// <summary>
        /// Messages are joined with single spaces. For example, an Insert on Orders with two bad
        /// fields gives "Insert of Orders failed: A must have a value. B holds an invalid value." A
        /// null list throws ArgumentNullException from Select.
        /// </summary>
        public AvValidationException(string operation, string tableName, List<AvDataException> exceptions)
            : base(string.Format("{0} of {1} failed: {2}", operation, tableName, string.Join(" ", exceptions.Select(e => e.Message))))
        {
            ExceptionList = exceptions;
        }

        public List<AvDataException> ExceptionList { get; private set; }
    }
}
