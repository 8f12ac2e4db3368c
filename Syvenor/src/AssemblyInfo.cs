using System.Runtime.CompilerServices;

// The native side's part (the example) and the tests call <Module> and the view proxies directly.
[assembly: InternalsVisibleTo("NativeHostSide")]
[assembly: InternalsVisibleTo("Syvenor.Tests")]
