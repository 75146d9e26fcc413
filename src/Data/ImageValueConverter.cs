/*
 * Lets XPO store an image property as a byte array, converting both ways with System.Drawing's
 * ImageConverter.
 */
using System;
using System.Drawing;
using DevExpress.Xpo.Metadata;

namespace Expand.Data
{
    public class ImageValueConverter : ValueConverter
    {
        public override object ConvertFromStorageType(object value)
        {
            // Null passes straight through, so an empty column reads back as no image.
            if (value == null)
            {
                return null;
            }
            return new ImageConverter().ConvertFrom(value);
        }

        public override object ConvertToStorageType(object value)
        {
            if (value == null)
            {
                return null;
            }
            // Asks ImageConverter for the byte array that StorageType declares.
            return new ImageConverter().ConvertTo(value, StorageType);
        }

        public override Type StorageType => typeof(byte[]);
    }
}
