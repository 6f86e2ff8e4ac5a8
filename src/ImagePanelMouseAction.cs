/*
 * Mouse modes for an image panel: none, pan, zoom in or out.
 */
namespace TorreVio
{
	public enum ImagePanelMouseAction
	{
		None,
		Pan,
		ZoomIn,
		ZoomOut
	}
}
