using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Concert.Tests")]
