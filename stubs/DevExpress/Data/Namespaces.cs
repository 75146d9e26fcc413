// Stand-in for DevExpress namespaces the project imports without using any type from them.
namespace DevExpress.Data.Linq.Helpers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Data.ODataLinq
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Utils
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Persistent.Base
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.Persistent.BaseImpl
{
    internal static class NamespacePlaceholder
    {
    }
}
