using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SimulatorManager")]
[assembly: AssemblyProduct("SimulatorManager")]
[assembly: AssemblyCompany("CYLATRO")]
[assembly: AssemblyCopyright("Copyright © CYLATRO")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ComVisible(false)]
