using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SYDENOR.Tests")]
