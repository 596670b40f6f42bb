using System.Runtime.CompilerServices;

// The tests reach the controls behind the licence check through their internal constructors.
[assembly: InternalsVisibleTo("Gantt.Tests")]
