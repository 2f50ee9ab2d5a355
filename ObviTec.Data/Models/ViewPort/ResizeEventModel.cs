/*
 * Holds integer Width and Height; this type fixes no unit for them.
 */
namespace ObviTec.Data.Models.ViewPort
{
	public class ResizeEventModel
	{
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
