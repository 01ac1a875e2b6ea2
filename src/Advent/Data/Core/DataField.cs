using System;

namespace Advent.Data.Core
{
    /// <summary>
    /// One column of a data object: its value as loaded and as changed, and the rules it is validated against.
    /// </summary>
    public class DataField
    {
        public DataField(string fieldName, Type dataType)
            : this(fieldName, dataType, false)
        {
        }

        public DataField(string fieldName, Type dataType, bool isKey)
        {
            FieldName = fieldName;
            DataType = dataType;
            IsKey = isKey;
            Nullable = true;
            MaxLength = -1;
        }

        public string FieldName { get; private set; }

        public Type DataType { get; private set; }

        public bool IsKey { get; private set; }

        public object CurrentValue { get; set; }

        public object OriginalValue { get; set; }

        public bool IsDirty { get; set; }

        public bool Nullable { get; set; }

        public bool IsIdentity { get; set; }

        public int MaxLength { get; set; }
    }
}
