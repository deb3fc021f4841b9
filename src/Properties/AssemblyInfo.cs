using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("GarvaNia")]
[assembly: AssemblyProduct("GarvaNia")]
[assembly: ComVisible(false)]
// SingleInstance names its mutex and window message after this Guid.
[assembly: Guid("6f1c2d8e-4b7a-4e3f-9a51-2c8d7e0b9f34")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("GarvaNia.Tests")]
