/*
 * Objects that hold a settable XPCollection of TaskProcess tasks.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface ITaskProcessObject
    {
        XPCollection<TaskProcess> Tasks { get; set; }
    }
}
