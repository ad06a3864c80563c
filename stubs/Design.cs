// Stand-in for the chart host: the designer that the host links to its extensions at design time.
// It is not the real chart component's designer.
using System.ComponentModel.Design;

namespace SysaVo.ChartFX.Extensions.Design
{
	public class LinkedExtensionDesigner : ComponentDesigner
	{
	}
}
