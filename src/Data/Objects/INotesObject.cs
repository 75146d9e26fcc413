/*
 * Objects that hold a settable XPCollection of Note records.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    public interface INotesObject
    {
        XPCollection<Note> Notes { get; set; }
    }
}
