/*
 * Declares an internal interface exposing a chart object and a wizard-display flag.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Extensions.Design
{
	internal interface IWizardHost
	{
		object Chart {get; set;}
		bool ShowWizard {get; set;}
	}
}
