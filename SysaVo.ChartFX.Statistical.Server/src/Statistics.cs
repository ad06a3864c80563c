/*
 * A statistical-analysis extension that plugs into a chart container. Attaching it checks the
 * extension licence, adds a legend-box toggle command and an optional legend bar, and runs
 * calculators over the chart's data. On each data change, DataChangedInternal recomputes the raw
 * calculators, re-attaches every study, rebuilds the legend and recalculates the layout, then
 * raises DataChanged. Painting and mouse input are passed on to the studies and to an optional
 * mouse handler. Two calculator sets are kept: calcRaw over RawData, and calcs, which is either
 * the same object or a separate set over processed Data, switched by the raw invalidate and
 * validate listeners.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using System.Runtime;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Extensions;
using SysaVo.ChartFX.Extensions.Design;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
[DesignerAttribute(typeof(SysaVo.ChartFX.Extensions.Design.LinkedExtensionDesigner))]
[DefaultPropertyAttribute("Chart")]
public class Statistics : Component, IExtensionX, IDataX, IMouseX, IPaintX, IPersistable,
	IRequiresDisplayInfo, IDisposable, IWizardHost
{
	/// <summary>
	/// Build number stored as "_Build". Serialize uses it as the persist FileVersion while reading
	/// members, so the version checks there test the extension's build, not the container's.
	/// </summary>
	private const int Build = 6;

	internal IContainerX
		iContainerX;

	/// <summary>
	/// The owner cast to Chart. It stays null when the owner is another kind of container, and then
	/// commands, legend and galleries are left untouched.
	/// </summary>
	internal Chart
		chart;

	internal StudiesCollection
		studiesCollection;

	internal IDisplayInfo
		displayInfo;

	internal Legend
		legend;
	
	internal int
		confidence;

	/// <summary>
	/// Optional receiver for mouse events. While it is null, every mouse callback returns false.
	/// </summary>
	internal IMouseX
		mouseHandler;

	private CultureInfo
		culture;

	private ResourceSet
		stringTable;

	/// <summary>
	/// Guards against adding the legend bar to the owner more than once.
	/// </summary>
	private bool
		legendAdded;

	/// <summary>
	/// Starts at -1, and setting it refreshes all studies.
	/// </summary>
	private int
		cpkYMultiplier;

	private bool
		legendBoxValue;

	private int
		selectedSeries, selectedAxis;

	/// <summary>
	/// ID of the reserved legend-box command. A value of 0 means none has been reserved, and
	/// AddChartCommand uses that to decide whether to create it.
	/// </summary>
	private int
		commandBase;

	private CommandBar
		commandBar;

	private bool
		sampleData;

	private Galleries
		galleries;
	
	/// <summary>
	/// calcRaw always holds results over RawData. calcs is the set that studies read: either
	/// calcRaw itself or a separate set built over processed Data.
	/// </summary>
	private CalculatorMulti
		calcRaw, calcs;
	
	/// <summary>
	/// serialize is set after a copy-load and tells the next attach to register galleries, the
	/// command and the legend.
	/// </summary>
	private bool
		freeze, serialize, autoSelectSeries;
	
	//
	// Events
	//
	private EventHandler
		dataChanged;
	
	private StudyChangedEventHandler
		studyChanged;

	private bool
		showWizard = false;

	public Statistics()
	{
		galleries = new Galleries();
		sampleData = true;
		cpkYMultiplier = -1;
		legendAdded = false;
		confidence = 95;
		selectedSeries = -1;
		selectedAxis = -1;
		mouseHandler = null;
		// Both references start on one calculator object, so Calculators and CalculatorsRaw return
		// the same instance until the raw invalidate listener splits them.
		calcs = calcRaw = new CalculatorMulti();
		serialize = false;
		autoSelectSeries = true;
	}
	
	void IDisposable.Dispose()
	{
		if (legend != null)
		{
			legend.Dispose();
			legend = null;
		}
		base.Dispose();
	}
	
	void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo displayInfo)
	{
		this.displayInfo = displayInfo;
	}
	
	ExtensionInfo IExtensionX.ExtensionInfo
	{
		get {
			ExtensionInfo ei = new ExtensionInfo();
			ei.Name = "Statistical";
			ei.Version = 1;
			return ei;
		}
	}

	bool IExtensionX.Attach(IContainerX newOwner)
	{
		// A null owner means detach: chart commands and bars are undone, every link is cleared and
		// false is returned.
		if (newOwner == null)
		{
			if (chart != null)
				Detach();

			legendAdded = false;
			iContainerX = null;
			commandBase = 0;
			commandBar = null;
			chart = null;
			return false;
		}

		// Throws LicenseException when the owner reports the extension as invalid, so
		// AttachLicensed runs only after a passed check.
		CheckLicense(newOwner);
		return AttachLicensed(newOwner);
	}

	/// <summary>
	/// The part of Attach that runs once the licence check has passed.
	/// </summary>
	internal bool AttachLicensed(IContainerX newOwner)
	{
		iContainerX = newOwner;
		chart = newOwner as Chart;
		
		// A non-chart container gets only the owner reference. Commands, legend and galleries need
		// a Chart.
		if (chart != null)
		{
			UpdChartCommands(false);

			if (!legendAdded)
			{
				legendAdded = true;
				
				if (legend != null)
				{
					newOwner.AddBar(legend, false);
					legend.Visible = legendBoxValue;
				}
			}

			// Recomputes over the new owner's raw data at once, so studies have results before
			// they draw.
			DataChangedInternal();

			// After a copy-load, galleries are attached against the chart's extensions and the
			// command and legend bar are added here. The flag is then cleared so later attaches
			// take the plain path.
			if (serialize)
			{
				galleries.Attach(chart.Extensions, this);

				AddChartCommand(chart.Commands);

				if (legend != null)
					iContainerX.AddBar(legend, false);
				
				serialize = false;
			}
			else
				galleries.Attach(this);
		}
		return true;
	}

	private void Detach()
	{
		// Runs while chart and iContainerX are still set; Attach clears them only afterwards.
		RemoveChartCommand();

		if (studiesCollection != null)
			studiesCollection.DetachAll();

		if (legend != null)
		{
			iContainerX.RemoveBar(legend);

			RecalcLayout();
		}
	}

	private void CheckLicense(IContainerX newOwner)
	{
		LicenseTypes lt;

		string message;
		
		lt = newOwner.CheckExtension("Statistical", out message);

		// Only the Invalid flag fails the check. The links are cleared first, so the component is
		// left detached when the exception propagates.
		if ((lt & LicenseTypes.Invalid) != 0)
		{
			iContainerX = null;
			chart = null;
			throw new LicenseException(this.GetType(), this, message);
		}
	}

	bool IExtensionX.InitializeCommands(CommandBar commandBar)
	{
		AddChartCommand(commandBar);
		return false;
	}

	private bool AddChartCommand(CommandBar commandBar)
	{
		// The command is built only once. Later calls reuse commandBase and only refresh toolbar
		// placement and state.
		bool generateIDs = (commandBase == 0);

		if (generateIDs)
		{
			ICommandBar iCommandBar = commandBar;
		
			this.commandBar = commandBar;

			commandBase = iCommandBar.ReserveCommands(1);

			Command com;

			com = commandBar.AddCommand(commandBase);

			com.Text = Res("legendbox");

			com.Style |= CommandStyle.DualState;

			// Only the picture index from AddPicture is kept on the command, and the bitmap is
			// disposed right after.
			Bitmap bmp = Bitmap("res.Commands.bmp");
			com.Picture = commandBar.AddPicture(bmp);
			bmp.Dispose();

			// Appends the ID to the AddIn menu. A slot is inserted at index count, the former
			// sub-command count, so with 3 entries the ID lands at index 3, after them.
			com = commandBar[CommandSets.AddIn];

			int count = com.SubCommandID.Count;
			com.InsertSubCommands(1, count);
			com.SubCommandID[count] = commandBase;
		}

		// Places the command on the toolbar when attached; the overload without arguments then
		// sets its enabled and checked state.
		if (iContainerX != null)
			UpdChartCommands(generateIDs);

		UpdChartCommands();

		return false;
	}

	private void UpdChartCommands(bool newCommand)
	{
		if (commandBar == null)
			return;

		// The dirty flag is read first and written back after the insert, so adding the command
		// does not mark the toolbar as changed.
		bool wasDirty = ((IToolBar) chart.ToolBarObj).Dirty;
		
		// A new command is always appended; an existing one is appended only to a toolbar that has
		// not been modified.
		if (newCommand || !wasDirty)
		{
			int cmdPos = chart.ToolBarObj.Length;
		
			chart.ToolBarObj.InsertAt(cmdPos);
			chart.ToolBarObj[cmdPos] = commandBase;
			((IToolBar) chart.ToolBarObj).Dirty = wasDirty;
		}
	}

	private void RemoveChartCommand()
	{
		if (commandBar == null)
			return;

		ICommandBar iCommandBar = commandBar;

		// IgnoreDirty brackets the menu edit, so removing the sub-command does not mark the
		// command bar as changed.
		iCommandBar.IgnoreDirty = true;
		Command com	= commandBar[CommandSets.AddIn];
		int pos = com.FindSubCommandID(commandBase);
		if (pos >= 0)
			com.RemoveSubCommand(pos);
		iCommandBar.IgnoreDirty = false;
		
		bool dirty = ((IToolBar) chart.ToolBarObj).Dirty;
		pos = -1;
		// Finds the first toolbar slot holding commandBase. If none matches, nothing is removed,
		// and the dirty flag is restored either way.
		for (int i = 0, length = chart.ToolBarObj.Length; i < length; ++i)
		{
			if (chart.ToolBarObj[i] == commandBase)
			{
				pos = i;
				break;
			}
		}
		if (pos >= 0)
			chart.ToolBarObj.RemoveAt(pos);
		((IToolBar) chart.ToolBarObj).Dirty = dirty;
	}

	internal void UpdChartCommands()
	{
		if (commandBar != null)
		{
			Command com = commandBar[commandBase];
			
			// The legend toggle is enabled only when there is at least one study, and it shows
			// LegendBox as its checked state.
			com.Enabled = (studiesCollection != null && studiesCollection.Count != 0);
			com.Checked = legendBoxValue;
		}
	}

	bool IMouseX.MouseDown(MouseEventArgs e)
	{
		return mouseHandler != null && mouseHandler.MouseDown(e);
	}

	bool IMouseX.MouseUp(MouseEventArgs e)
	{
		return mouseHandler != null && mouseHandler.MouseUp(e);
	}

	bool IMouseX.MouseMove(MouseEventArgs e)
	{
		return mouseHandler != null && mouseHandler.MouseMove(e);
	}

	bool IPaintX.PaintBackground(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass)
	{
		return false;
	}

	bool IPaintX.PaintBefore(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass)
	{
		bool r = false;

		if (studiesCollection != null)
		{
			// Each visible study that implements IStudyElement draws its layer, and the result is
			// true if any of them returns true. Other studies are skipped.
			foreach (Study study in studiesCollection)
			{
				IStudyElement s = study as IStudyElement;
				if (s != null && s.Visible)
					r |= s.DrawLayer(graph, rect, photoStyle, pass, invalidatedInPass);
			}
		}

		return r;
	}

	bool IPaintX.PaintAfter(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass)
	{
		bool r = false;

		if (studiesCollection != null)
		{
			// Same loop as PaintBefore, but for overlays.
			foreach (Study study in studiesCollection)
			{
				IStudyElement s = study as IStudyElement;
				if (s != null && s.Visible)
					r |= s.DrawOverlay(graph, rect, photoStyle, pass, invalidatedInPass);
			}
		}

		return r;
	}

	bool IPaintX.PaintRecalc(IGraphicsEx graph, Rectangle rect, bool photoStyle)
	{
		return false;
	}

	bool IDataX.DataChanged(ChartDataChanged dataChanged)
	{
		// Only data and gallery-reset notifications trigger a recalculation.
		if (dataChanged == ChartDataChanged.Data || dataChanged == ChartDataChanged.GalleryReset)
			DataChangedInternal();

		return false;
	}
	
	void IPersistable.Serialize(bool isStoring, IPersistBase persist)
	{
		int fileBuild = Build, fileVersion = persist.FileVersion;

		// Containers before file version 24 carry no build number and are read as build 1, which
		// skips IgnoredSeries, SelectedSeries and AutoSelectSeries below.
		if (fileVersion >= 24)
			persist.Serialize("_Build", ref fileBuild, Build);
		else
			fileBuild = 1;

		// The container's version is restored at the end. For example, a build 4 file reads
		// SelectedSeries but not AutoSelectSeries.
		persist.FileVersion = fileBuild;

		galleries = (Galleries) persist.Serialize("Galleries", galleries, null, ObjFlags.Binary);
		studiesCollection = (StudiesCollection) persist.Serialize("Studies", studiesCollection, null, ObjFlags.Binary | ObjFlags.LinkedExt);
		legend = (Legend) persist.Serialize("LegendBoxObj", legend, null, ObjFlags.Binary);
		persist.Serialize("SampleData", ref sampleData, true);
		persist.Serialize("Confidence", ref confidence, 95);
		persist.Serialize("LegendBox", ref legendBoxValue, false);
		persist.Serialize("Freezed", ref freeze, false);
		
		// A frozen state persists the whole raw calculator set. Otherwise only the ignored-series
		// list is kept, and results are recomputed from the data.
		if (freeze)
			calcRaw = (CalculatorMulti) persist.Serialize("Calculators", calcRaw, null, ObjFlags.Binary);
		else if (fileBuild >= 2)
			calcRaw.ignoredSeries = (int[]) persist.Serialize("IgnoredSeries", calcRaw.ignoredSeries, null, ObjFlags.Indexed);

		if (persist.FileVersion >= 4)
			persist.Serialize("SelectedSeries", ref selectedSeries, -1);
		
		if (persist.FileVersion >= 5)
			persist.Serialize("AutoSelectSeries", ref autoSelectSeries, true);

		if (!isStoring)
		{
			// A copy operation defers gallery, command and legend registration to the next
			// AttachLicensed.
			if ((persist.Flags & ObjFlags.Copy) != 0)
				serialize = true;

			calcs = calcRaw;
			
			if (legend != null)
				legend.Init(this);
		}

		// Marks the legend as handled, so AttachLicensed's first-attach branch does not add it
		// again.
		legendAdded = true;
		persist.FileVersion = fileVersion;
	}

	private void DataChangedNoEvent(CalculatorMulti calc, IData data)
	{
		// Order matters: calculators are set first, then studies re-attach to read them, the
		// legend redraws, layout is recalculated, and DataChanged fires last so handlers see the
		// updated results. data is null while detached.
		calc.Set(data, sampleData, freeze);

		if (studiesCollection != null)
			studiesCollection.AttachAll(this);
		
		if (legend != null)
			legend.RebuildImage(true);
		
		RecalcLayout();
		OnDataChanged(EventArgs.Empty);
	}

	internal void DataChangedInternal()
	{
		// Statistics are computed on RawData, the unprocessed chart values. The raw calculators
		// become the active ones first, so the studies and handlers see the new results.
		calcs = calcRaw;
		DataChangedNoEvent(calcRaw, iContainerX == null ? null : ((IChartData) iContainerX).RawData);
	}

	internal void DataChangedRawInvalidateListener()
	{
		calcs = new CalculatorMulti();
		// Builds a separate calculator set over processed Data. Studies then read calcs rather
		// than calcRaw.
		DataChangedNoEvent(calcs, iContainerX == null ? null : ((IChartData) iContainerX).Data);

		// transfer the upper and lower specification limits from the raw calculators
		int len = Math.Min(calcs.Count, calcRaw.Count);
		// Only indices present in both sets are copied. With 3 processed and 2 raw calculators,
		// entries 0 and 1 get the limits and entry 2 is left as Set produced it.
		for (int i = 0; i < len; i++)
		{
			calcs[i].Usl = calcRaw[i].Usl;
			calcs[i].Lsl = calcRaw[i].Lsl;
		}
	}

	internal void DataChangedRawValidateListener()
	{
		// Switches studies back to the raw results and refreshes them without recalculating.
		calcs = calcRaw;

		if (studiesCollection != null)
			studiesCollection.RefreshAll();
	}
	
	internal int CpkYMultiplier
	{
		get {
			return cpkYMultiplier;
		}

		set {
			cpkYMultiplier = value;
			if (studiesCollection != null)
				studiesCollection.RefreshAll();
		}
	}
	
	/// <summary>
	/// Resource lookups use the explicit culture or else the UI culture; unlike Culture, this never
	/// falls back to the chart's culture.
	/// </summary>
	private CultureInfo BestCulture
	{
		get {
			if (culture == null)
				return CultureInfo.CurrentUICulture;
			return culture;
		}
	}

	/// <summary>
	/// For example, "StringTable" becomes "SysaVo.ChartFX.Statistical.Server.StringTable", the
	/// manifest base name within this assembly.
	/// </summary>
	internal static string NameMangle(string baseName)
	{
		return typeof(Statistics).Namespace + "." + baseName;
	}

	private static ResourceManager StaticResourceManager(string baseName, Type assemblyType)
	{
		return new ResourceManager(NameMangle(baseName), typeof(Statistics).Assembly, assemblyType);
	}

	private ResourceSet StaticLocalizedStringSet(string baseName, Type assemblyType)
	{
		ResourceManager sm = StaticResourceManager(baseName, assemblyType);
		// With tryParents set, a culture without its own resources falls back to a parent
		// culture's set.
		return sm.GetResourceSet(BestCulture, true, true);
	}

	private void LoadStaticResources()
	{
		if (stringTable == null)
			stringTable = StaticLocalizedStringSet("StringTable", null);
	}

	/// <summary>
	/// The table loads on first use. The Culture setter clears it, so the next call reloads it for
	/// the new culture.
	/// </summary>
	internal string Res(string name)
	{
		if (stringTable == null)
			LoadStaticResources();

		return stringTable.GetString(name);
	}

	internal Bitmap Bitmap(string name)
	{
		return new Bitmap(this.GetType(), name);
	}

	/// <summary>
	/// Updates what depends on the list of studies: the legend command, the legend rows and the
	/// layout.
	/// </summary>
	internal void Refresh()
	{
		UpdChartCommands();
		if (legend != null)
			legend.RebuildImage(true);
		RecalcLayout();
	}

	internal ScaleInfo ScaleInfo
	{
		get {
			return chart == null ? null : chart.ScaleInfo;
		}
	}

	internal void RecalcLayout()
	{
		if (iContainerX != null)
			iContainerX.Frame.RecalcLayout(null, LayoutFlag.Blank);
	}
	
	public event EventHandler DataChanged
	{
		add {
			dataChanged += value;
		}
		remove {
			dataChanged -= value;
		}
	}

	public event StudyChangedEventHandler StudyChanged
	{
		add {
			studyChanged += value;
		}
		remove {
			studyChanged -= value;
		}
	}

	protected internal virtual void OnDataChanged(EventArgs e)
	{
		if (dataChanged != null)
			dataChanged(this, e);
	}

	protected internal virtual void OnStudyChanged(StudyChangedEventArgs e)
	{
		if (studyChanged != null)
			studyChanged(this, e);
	}
	
	// calculate the ignored Y axis index return -1 if the series was ignored
	internal int CalculatorIndex(int series)
	{
		// IgnoredSeries is assumed sorted ascending. Each ignored index below series shifts the
		// result down by one. For example, with ignored {1, 3}, series 4 gives 2 and series 3
		// gives -1.
		int[] x = IgnoredSeries;
		int offset = series;
	
		if (x != null)
		{
			for (int i = 0; i < x.Length; i++)
			{
				if (x[i] == series)
				{
					offset = -1;
					break;
				}

				// Because the list is sorted, no later entry can affect the offset once one
				// exceeds series.
				if (x[i] > series)
					break;

				offset--;
			}
		}

		return offset;
	}

	private bool ShowsOwnGallery()
	{
		// True when the chart's current gallery object comes from this extension's assembly.
		return chart != null && ((ChartCore) chart).GalleryObj.GetType().Assembly == this.GetType().Assembly;
	}

	#region Smart Tag stuff

	bool IWizardHost.ShowWizard
	{
		get
		{
			return showWizard;
		}
		set
		{
			showWizard = value;
		}
	}

	#endregion

	//
	// Interface properties
	//
	[Browsable(false)]
	public object Chart
	{
		get {
			return chart;
		}
		set {
			// Switching charts resets an own gallery to Autodetect and detaches the galleries
			// before this extension leaves the old chart, then registers on the new one. Assigning
			// a non-Chart object throws InvalidCastException.
			if (chart != value)
			{
				if (chart != null)
				{
					if (this.ShowsOwnGallery())
						((ChartCore) chart).Gallery = SysaVo.ChartFX.Gallery.Autodetect;
					
					galleries.Detach(((ChartCore) chart).Extensions);
					((ChartCore) chart).Extensions.Remove(this);
				}

				if (value != null)
				 { 
					((ChartCore) (Chart) value).Extensions.Add(this);
					galleries.Attach(((ChartCore) (Chart) value).Extensions);
				}

				// Reset the wizard flag
				showWizard = false;
			}
		}
	}
	
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public Galleries Gallery
	{
		get {
			return galleries;
		}
	}

	[DefaultValueAttribute(false)]
	public bool LegendBox
	{
		get {
			return legendBoxValue;
		}

		set {
			legendBoxValue = value;
			UpdChartCommands();

			if (iContainerX != null)
			{
				// LegendBoxObj creates and adds the legend on first access, so a legend always
				// exists here.
				LegendBoxObj.Visible = legendBoxValue;
				RecalcLayout();
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public Legend LegendBoxObj
	{
		get {
			// Null while detached. Otherwise the legend is created lazily, added as a bar and
			// shown according to LegendBox.
			if (iContainerX == null)
				return null;
			if (legend == null)
			{
				legend = new Legend(this);
				iContainerX.AddBar(legend, false);
				legend.Visible = legendBoxValue;
			}
			return legend;
		}
	}
	
	[DefaultValue(true)]
	public bool SampleData
	{
		get {
			return sampleData;
		}

		set {
			// Only the raw calculators' flag is updated. Results change at the next recalculation,
			// which passes sampleData to Set.
			sampleData = value;
			if (calcRaw != null)
				calcRaw.sampleData = sampleData;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[Editor(typeof(StudiesCollectionEditor), typeof(UITypeEditor))]
	public StudiesCollection Studies
	{
		get {
			// Created lazily, so reading Studies never returns null.
			if (studiesCollection == null)
				studiesCollection = new StudiesCollection(this);
			return studiesCollection;
		}
	}

	[DefaultValue(95)]
	public int Confidence
	{
		get {
			return confidence;
		}
		
		set {
			confidence = value;
			// RefreshAll makes studies re-evaluate with the new confidence, whose default is
			// 95.
			if (studiesCollection != null)
				studiesCollection.RefreshAll();
		}
	}
	
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public int SelectedSeries
	{
		get {
			return selectedSeries;
		}

		set {
			// Only the legend redraws; unlike SelectedAxis, studies are not refreshed.
			selectedSeries = value;
			if (legend != null)
				legend.RebuildImage(true);
		}
	}

	/// <summary>
	/// The value axis the studies use; -1 lets each study follow its series' axis.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public int SelectedAxis
	{
		get {
			return selectedAxis;
		}

		set {
			selectedAxis = value;
			if (studiesCollection != null)
				studiesCollection.RefreshAll();
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public CultureInfo Culture
	{
		get {
			// Falls back to the chart's culture, then to the current culture.
			if (this.culture == null)
				if (chart == null)
					return CultureInfo.CurrentCulture;
				else
					return chart.Culture;
			return culture;
		}
		set {
			culture = value;
			stringTable = null; 

			// The label is reloaded, and the galleries are detached and re-attached. An own
			// gallery showing at that moment is set to Autodetect first, and its object is
			// restored afterwards.
			if (commandBar != null) // with commands
			{
				Command c = commandBar[commandBase];
				c.Text = Res("legendbox");

				object image = (chart as ChartCore).GalleryObj;
				if (image.GetType().Assembly == this.GetType().Assembly)
					(chart as ChartCore).Gallery = SysaVo.ChartFX.Gallery.Autodetect;
				else
					image = null;

				galleries.Detach((chart as ChartCore).Extensions);
				galleries.Attach((chart as ChartCore).Extensions);

				if (image != null)
					(chart as ChartCore).GalleryObj = image;
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public CalculatorMulti Calculators
	{
		get {
			return calcs;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public CalculatorMulti CalculatorsRaw
	{
		get {
			return calcRaw;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool Freeze
	{
		get {
			return freeze;
		}

		set {
			// Recalculates at once, so Set receives the new freeze value.
			freeze = value;
			DataChangedInternal();
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public int[] IgnoredSeries
	{
		get {
			return calcRaw.ignoredSeries;
		}

		set {
			calcRaw.ignoredSeries = value;
			// Changing the ignored series recalculates immediately, so CalculatorIndex and the
			// studies see the new list.
			DataChangedInternal();
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool AutoSelectSeries
	{
		get {
			return autoSelectSeries;
		}
		set {
			autoSelectSeries = value;
		}
	}

	public void SaveState(Stream stream)
	{
		// Needs an attached owner to supply the binary writer. Only the raw calculators are
		// written.
		IPersistBase persist = iContainerX.CreateBinaryWriter(stream);

		((IPersistable) calcRaw).Serialize(true, persist);
	}

	public void LoadState(Stream stream)
	{
		IPersistBase persist = iContainerX.CreateBinaryReader(stream);

		((IPersistable) calcRaw).Serialize(false, persist);
		// Freeze is turned on before recalculating, so Set runs with freeze set over the loaded
		// calculators.
		freeze = true;
		DataChangedInternal();
	}

	public int GetCommandID(StatisticsCommandID id)
	{
		// IDs are offsets from commandBase, so an id with value 0 maps to commandBase itself.
		return ((int) id) + commandBase;
	}
}
}
