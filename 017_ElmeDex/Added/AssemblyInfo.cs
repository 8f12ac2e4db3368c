using System.Runtime.CompilerServices;

// The tests call <Module> directly.
[assembly: InternalsVisibleTo("008_Syvenor.Tests")]
