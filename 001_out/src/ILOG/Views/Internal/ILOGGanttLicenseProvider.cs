using System.ComponentModel;

namespace ILOG.Views.Internal {

	/// <summary>
	/// The licence provider of the Gantt controls.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class ILOGGanttLicenseProvider : ILOGLicenseProvider {
		protected override string RegistryPath {
			get {
				return @"SOFTWARE\ILOG\Gantt for .NET\4.0";
			}
		}
	}
}
