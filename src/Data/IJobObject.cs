/*
 * Objects that carry a settable reference to a Job.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IJobObject
    {
        Job Job { get; set; }
    }
}
