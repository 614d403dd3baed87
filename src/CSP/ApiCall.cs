/*
 * Declares callback signatures that hand Halcon regions, row and column coordinates, a flaw index
 * or a product record to subscribers; none of them return a value.
 */
using HalconDotNet;
using SunnyUI;
using System.Windows;
using System.Windows.Forms;

namespace Sense.Algorithm.CSP
{
	public delegate void DrawManualUp(HRegion draw);

	public delegate void FlawClick(int index);

	public delegate void MagicMouseDown(int row, int col, bool isUp);

	public delegate void PaintEventHandler(HRegion paint);

	public delegate void PaintMouseUp();

	public delegate void ProcMouseUp(ProductInfo product);

	public delegate void ReduceMouseDown(int row, int col);

	public delegate void SubMouseDown(int row, int col);

	public delegate void TranslateEventHandler(HRegion translate);
}
