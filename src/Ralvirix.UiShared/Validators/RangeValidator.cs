/*
 * A WPF validation rule that accepts integers between Min and Max inclusive. The value may be a
 * small integral type, which is converted directly, or a string, which is parsed as an Int32.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Ralvirix.UiShared.Validators
{
    public class RangeValidator : ValidationRule
    {
        public int Min { get; set; }
        public int Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int tValue = 0;
            // long, ulong and non-integral types are not counted here, so they fall through to the
            // string branch.
            bool tIsNumerical = value != null
                && (   value is short || value is ushort
                    || value is int || value is uint
                    || value is byte || value is sbyte
                );
            if (tIsNumerical)
            {
                tValue = System.Convert.ToInt32(value);
            }
            else
            {
                try
                {
                    // An empty string skips parsing and is checked as 0. With Min 1 and Max 10 it
                    // gets the range message.
                    if (((string)value).Length > 0)
                    {
                        tValue = Int32.Parse((String)value);
                    }
                }
                catch (Exception tException)
                {
                    // A null, a non-string value or unparsable text throws in this block, and the
                    // exception's message becomes the validation error.
                    return new ValidationResult(false, $"Invalid characters or {tException.Message}");
                }
            }
            if ((tValue < Min) || (tValue > Max))
            {
                return new ValidationResult(false, $"Please enter a value in the range: {Min}-{Max}.");
            }
            return ValidationResult.ValidResult;
        }
    }
}
