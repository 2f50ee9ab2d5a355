/*
 * Holds an Orientation value kept as free text rather than an enum.
 */
namespace ObviTec.Data.Models.ViewPort
{
	public class OrientationEventModel
	{
		public string Orientation { get; set; }
	}
}
