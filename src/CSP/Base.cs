/*
 * Display-mode enumerations for marks, images and region categories; members have implicit values
 * counting from zero in declaration order.
 */
using HalconDotNet;
using System.Windows;
using System.Windows.Forms;

namespace Sense.Algorithm.CSP
{
	public enum ShowMarkType
	{
		Label,
		Pixel,
		Real
	}

	public enum ShowImageType
	{
		Fill,			//填充
		OriginSizeRate, //原始尺寸比例
	}

	public enum ShowRegionType
	{
		DefectRegion,
		TransRegion,
		TransRegionEro,
		Match,
		Coorderation,
		PreDefectRegion,
		Segmengt,
		MeasureData,
		ElectrodeData
	}
}
