/*
 * A map entry: an addressed object that adds an id, a title and an image type.
 */
using System;
using DevExpress.Xpo;
using Expand.Mapping;

namespace Expand.Data
{
    public interface IExpandMapItem : IAddressObject
    {
        int GetID();
        String GetTitle();
        ExpandMapImageEnum GetImageType();
    }
}
