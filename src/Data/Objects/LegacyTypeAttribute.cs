/*
 * LegacyTypeAttribute tags a class with a type code and the name of the field that holds it.
 * Because AllowMultiple is true, one class can carry several codes, as TransactionBase does with J
 * and K for CostCode_Type.
 */
using System;
namespace Expand.Data.Objects
{
    [AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class LegacyTypeAttribute : System.Attribute
    {
        string _typeCode;
        string _typeField;

        public string TypeCode
        {
            get
            {
                return _typeCode;
            }

            set
            {
                _typeCode = value;
            }
        }

        public string TypeField
        {
            get
            {
                return _typeField;
            }

            set
            {
                _typeField = value;
            }
        }

        public LegacyTypeAttribute(string TypeCode, string TypeField)
        {
            this.TypeCode = TypeCode;
            this.TypeField = TypeField;
        }
    }
}
