using System.Runtime.CompilerServices;

// The tests call <Module> directly.
[assembly: InternalsVisibleTo("Syvenor.Tests")]
