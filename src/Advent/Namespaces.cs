// Namespaces of the Advent framework that the program imports without using any of their types.

namespace Advent
{
    internal static class NamespaceDoc { }
}

namespace Advent.Common
{
    internal static class NamespaceDoc { }
}

namespace Advent.Common.Data
{
    internal static class NamespaceDoc { }
}

namespace Advent.Common.BOL
{
    internal static class NamespaceDoc { }
}

namespace Advent.Common.Attributes
{
    internal static class NamespaceDoc { }
}

namespace Advent.Common.PersistentObjects
{
    internal static class NamespaceDoc { }
}

namespace Advent.Security.Core
{
    internal static class NamespaceDoc { }
}

namespace Advent.Diagnostics.Core
{
    internal static class NamespaceDoc { }
}

namespace Advent.Net
{
    internal static class NamespaceDoc { }
}
