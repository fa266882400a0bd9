using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PeldaLin.IEDP.FPManagement.Validator;
using Jint;
using DevExpress.XtraEditors.Repository;
using System.IO;
using System.Xml;
using System.ComponentModel.Design;
using DevExpress.XtraEditors;
using System.Drawing.Design;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel.Design.Serialization;
using DevExpress.Utils;
using PeldaLin.IEDP.FPManagement.Properties;
using System.Drawing.Printing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.RegularExpressions;

namespace PeldaLin.IEDP.FPManagement
{
    public class FPKJControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private ErrorProvider errProvider;

        /// <summary>
        /// Filled from the root/version node by both LoadXTem and LoadDesigner; it stays empty when
        /// the template has no such node, and is exposed read-only through Version.
        /// </summary>
        private string version = string.Empty;//模版版本号
        /// <summary>
        /// Found by Ltype among the assemblies already loaded in the AppDomain; CreateControl
        /// resolves a template type name here first and falls back to devctrolasem when this
        /// assembly has no such type.
        /// </summary>
        private Assembly WinformAsem = null;
        private Assembly devctrolasem = null;
        /// <summary>
        /// Created in the constructor from this control and kept for its whole lifetime;
        /// GetLogicUnit reads its DpiX and DpiY, so every millimetre-to-pixel conversion in the
        /// class depends on the screen resolution seen at creation.
        /// </summary>
        private Graphics globalGPI = null;
        /// <summary>
        /// RemoveNumUpper and HasNumUpper compare this prefix without regard to case, and only when
        /// the call wraps the whole formula; the inner expression is then evaluated alone and its
        /// number converted by MakeNumUpper.
        /// </summary>
        private const string FUNC_NUM_UPPER = "NumUpper";//小写转大写函数名
        /// <summary>
        /// Prefixed to the values of grid cells whose SFHB option is "true" when printing, and
        /// shown in the currency label that AddGirdBankRow places beside such cells on screen.
        /// </summary>
        private string currencyText = string.Empty;//格式为当前币种显示文本
        /// <summary>
        /// One engine serves every header and row formula; each evaluation runs a complete script
        /// from FormatJS that assigns the global _x afresh, so an earlier result is overwritten
        /// before it could be read again.
        /// </summary>
        private Jint.Engine jintEngine = new Engine();
        /// <summary>
        /// One descriptor per child of root/mxdata, in template order. LoadDesigner clears the list
        /// before refilling it, while LoadXTem only appends. Creation, zoom, printing and formula
        /// wiring all iterate this list, and the grid descriptor's items list refers to cell
        /// descriptors by their ControlID.
        /// </summary>
        private List<ControlDiscrit> FPControlsDiscs = new List<ControlDiscrit>();
        /// <summary>
        /// Collects the minus buttons created by each RedrawGrid so that SetEnableRemoveRowButtons
        /// can switch them on or off together.
        /// </summary>
        private List<Control> removeRowButtons = new List<Control>();
        /// <summary>
        /// Assigned only through QRCodePath, which accepts existing files; GetPrintInfo reads this
        /// file and embeds its bytes as base64.
        /// </summary>
        private String qrcodePath;//二维码存放路径
        /// <summary>
        /// Body rows keyed by row index; each value holds one cell per header column in column
        /// order, where a cell is the input itself or a Panel wrapping the input and its currency
        /// label. RedrawGrid lays rows out in key order, AddGirdBankRow appends at last key plus
        /// one, and RemoveGridRow renumbers the keys to 0..n-1 so they match table rows again.
        /// </summary>
        private SortedList<int, Control[]> contents = new SortedList<int, Control[]>();
        /// <summary>
        /// Single-column table left of the header holding the add button in row 0 and one remove
        /// button per body row beneath it; RedrawGrid rebuilds it whenever row operators are shown
        /// at runtime.
        /// </summary>
        private TableLayoutPanel operpan = null;
        /// <summary>
        /// The grid's header table, taken from panel1 by the grid descriptor's ControlID in
        /// InitTablePan; its first RowStyle height and its ColumnStyles decide the size of every
        /// body row and column.
        /// </summary>
        private TableLayoutPanel gridheaderctl = null;
        /// <summary>
        /// Body table created afresh by every RedrawGrid that has rows; its Tag "XMMXs" becomes the
        /// grid's key in GetFpD, and the formula handlers find a cell's row index through its
        /// position in this table.
        /// </summary>
        private TableLayoutPanel contenttabctrl = null;
        /// <summary>
        /// Points at the add button of the latest RedrawGrid; SetEnableAddRowButton changes only
        /// this instance.
        /// </summary>
        private Control addRowButton = null;
        /// <summary>
        /// Value of the grid's "row" option, or 1 when it is absent, exposed as GridRows; it is not
        /// updated when body rows are added or removed.
        /// </summary>
        private int gridRows = 0;
        /// <summary>
        /// Taken from the grid's "maxrow" option; the default of zero means link_Click lets the
        /// user add any number of rows.
        /// </summary>
        private int maxGridRows = 0;
        /// <summary>
        /// Input control type name for each header column, in the order of the grid's items, copied
        /// from each cell descriptor's cellinput-type.
        /// </summary>
        private string[] gridcolumnTypes = null;
        /// <summary>
        /// Header labels keyed by cell ControlID, filled by InitUIs for grid_cell descriptors and
        /// placed into the header table by InitTablePan in items order.
        /// </summary>
        private Hashtable gridHeaderCellControls = new Hashtable();
        /// <summary>
        /// Becomes true as soon as any header cell carries a BZ note; BuildPrintOut then treats the
        /// header as twice its height minus 6 pixels to make room for the second line.
        /// </summary>
        private bool gridHeaderNote = false;
        /// <summary>
        /// Replaced by an empty Hashtable when the caller passes null, so the Contains lookups in
        /// InitUIs and LoadComboItems have a table to read after a load that builds the UI.
        /// </summary>
        private Hashtable pmInitialData; //表头固有数据
        private Hashtable gridInitialData;//表体固有数据
        /// <summary>
        /// Scale factor applied to millimetre values before they become pixels; 1 means 100 %. Zoom
        /// sets it, and SetPaperSize, panel1_Paint, the line drawing in BuildPrintOut and the
        /// screen drawing of extra contents use it; GetPrintInfo does not.
        /// </summary>
        private float zoomSize = 1f;//缩放比例
        /// <summary>
        /// Created only by a LoadXTem call that builds the UI; InitUIs and AddGirdBankRow register
        /// field rules on it. In design mode no rules are collected, so the designer path does not
        /// reach it, and ValidateData treats a missing validator as having no errors.
        /// </summary>
        private ContainerControlValidator validator;
        private bool designMode = false;
        /// <summary>
        /// Top-left of the custom frame panel in panel1 coordinates; each ControlProperty created
        /// for a control dropped on the design surface receives it as its reference point.
        /// </summary>
        private Point frameLocation;
        /// <summary>
        /// Paper width and height in millimetres from X_MM and Y_MM; a missing node leaves 0 and a
        /// node that does not parse gives 210 or 297.
        /// </summary>
        private SizeF paperSize;
        private string paperType = "A4";
        /// <summary>
        /// Millimetre shift between successive copies in GetPrintInfo: copy n, counted from 0, is
        /// moved by n times this offset on each axis.
        /// </summary>
        private PointF printOffset = new PointF(0, 0);
        /// <summary>
        /// Number of copies GetPrintInfo lays out on one page when printMuti is true; read from the
        /// DYLS node.
        /// </summary>
        private int printCopies = 1;
        /// <summary>
        /// Properties of the controls placed on the design surface, matched to those controls by
        /// Name; GetDesignerInfo serialises them into root/mxdata, and the designer event handlers
        /// keep the list in step with the surface.
        /// </summary>
        private List<ControlProperty> pmZDYControls = new List<ControlProperty>();
        /// <summary>
        /// One entry per data element found in the lookup tables while descriptors are built, plus
        /// text boxes added on the design surface; edited by the formula dialogs and written back
        /// into DesignerInfo.Formula and into formula nodes of the template.
        /// </summary>
        List<ItemFormula> itemFormulae = new List<ItemFormula>();
        /// <summary>
        /// View over the header data element table; InitFPControlDiscs and iccs_ComponentAdded
        /// overwrite its RowFilter for every lookup, so it shows only the rows of the latest
        /// filter.
        /// </summary>
        DataView fpmbDE;
        /// <summary>
        /// View over the grid cell data element table, filtered per cell by InitFPControlDiscs and
        /// handed to the custom-column dialog.
        /// </summary>
        DataView fpmbDE4CELL;
        /// <summary>
        /// Header data element codes in template order, including codes that have no row in the
        /// lookup table; GetDataElement hands out this very list.
        /// </summary>
        private List<string> pmDE = new List<string>();//单头数据源
        /// <summary>
        /// Grid cell data element codes in template order, filled and handed out the same way as
        /// pmDE.
        /// </summary>
        private List<string> gridDE = new List<string>();//表体数据源
        /// <summary>
        /// Set by designer actions and the two dialogs; only the Changed setter turns it back to
        /// false.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// Set at the end of either load; until then, controls the design surface adds while
        /// loading are not counted as changes.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Whether RedrawGrid builds the add and remove buttons; the buttons are skipped in design
        /// mode whatever its value.
        /// </summary>
        private bool showRowOperator = false;
        /// <summary>
        /// Whether header and row formulas are wired; AddGirdBankRow reads it for each new row, so
        /// it must be set before InitUIs runs.
        /// </summary>
        private bool loadFormula = false;

        /// <summary>
        /// Raised by AddGirdBankRow with the new row's input controls before the row is laid out;
        /// the sender is the body table as it was then, which is still null for the first row added
        /// during a load.
        /// </summary>
        public event RowAddedEventHandler RowAdded;

        /// <summary>
        /// Kept from LoadDesigner; InitUIs reads ZdypmItem from it and GetDesignerInfo re-reads its
        /// FPMB, so both need LoadDesigner to have run first.
        /// </summary>
        private DesignerInfo designerInfo;
        /// <summary>
        /// Designer host of the surface built in InitUIs for a custom frame; SetPaperSize uses its
        /// presence to choose the wider designer layout with the tool column.
        /// </summary>
        IDesignerHost idh;
        ISelectionService iss;

        /// <summary>
        /// Custom-column button shown beside the grid in design mode; SetPaperSize stacks it with
        /// the toolbox and property grid.
        /// </summary>
        Button btnGridSetting;
        FPDesignerToolBox toolbox;
        DevExpress.XtraVerticalGrid.PropertyGridControl propertyGrid;
        /// <summary>
        /// Custom grid columns defined in the designer, deserialised from ZdypmGridItem, appended
        /// to the header by CustomGrid and merged into the template by GetDesignerInfo.
        /// </summary>
        List<ZDYGridCellProperty> zydGridCellPropertyList;
        /// <summary>
        /// Loader of the design surface; GetDesignerInfo asks it for the surface's serialised code.
        /// </summary>
        BasicHostLoader hostLoader;

        /// <summary>
        /// Caller-supplied texts and images, drawn on screen by panel1_Paint, on bitmaps by
        /// BuildPrintOut, and written into GetPrintInfo output when flagged IsPrint.
        /// </summary>
        List<ExtraContent> extraContents = new List<ExtraContent>(0);

        /// <summary>
        /// Maps a template control kind to the type name CreateControl instantiates.
        /// InitFPControlDiscs splits each entry at ':' and takes the first whose left part equals
        /// the kind; a right part of "null" means no control is created, as for frames and lines
        /// that are drawn instead.
        /// </summary>
        private string[] tags = {"frame:null",
                          "label:System.Windows.Forms.Label",
                          "input:DevExpress.XtraEditors.TextEdit",
                          "input-s:DevExpress.XtraEditors.TextEdit",
                          "input-i:DevExpress.XtraEditors.TextEdit",
                          "input-dt:DevExpress.XtraEditors.DateEdit",
                          "input-d:DevExpress.XtraEditors.DateEdit",
                          "combo:DevExpress.XtraEditors.ComboBoxEdit",
                          "grid:System.Windows.Forms.TableLayoutPanel",
                          "grid_cell:System.Windows.Forms.Label",
                          "qrcode:System.Windows.Forms.PictureBox",
                          "image:System.Windows.Forms.PictureBox",
                          "line:null"};

        /// <summary>
        /// Header formula map: trimmed lowercase tag of a source input, to a map from lowercase
        /// target data element to lowercase formula; built by AddFormulaEvent and read by
        /// FPTextChanged.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> dicFormula = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// The same map kept per body row and keyed by row index; built by AddCellFormulaEvent,
        /// cleared by LoadFpD and renumbered by RemoveGridRow.
        /// </summary>
        private Dictionary<int, Dictionary<string, Dictionary<string, string>>> dicGridFormula = new Dictionary<int, Dictionary<string, Dictionary<string, string>>>();

        /// <summary>
        /// Input controls of each body row, taken out of their currency panels, keyed by the same
        /// row index as contents; formulas and LoadFpD reach row cells through it.
        /// </summary>
        private Dictionary<int, List<Control>> dicGridRowControls = new Dictionary<int, List<Control>>();

        public FPKJControl()
        {
            InitializeComponent();
            // Vertical labels, lines and extra contents have no control of their own, so on screen
            // they appear only through this paint handler.
            this.panel1.Paint += new PaintEventHandler(panel1_Paint);
            // CreateGraphics needs the window handle, so the control's handle is created here;
            // GetLogicUnit relies on this object from the first template load onwards.
            this.globalGPI = this.CreateGraphics();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here; it owns errProvider, which was
            // created with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: panel1 is the scrollable sheet that hosts every template control
        /// and is resized to the paper by SetPaperSize, and errProvider shows validation errors
        /// beside the inputs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.errProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(647, 428);
            this.panel1.TabIndex = 1;
            // 
            // errProvider
            // 
            this.errProvider.ContainerControl = this;
            // 
            // FPKJControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Name = "FPKJControl";
            this.Size = new System.Drawing.Size(651, 437);
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 加载票证模版
        /// </summary>
        /// <param name="mball">票证模版结构定义</param>
        public void LoadXTem(String mball)
        {
            // Parses the template without creating controls: descriptors, paper size, print
            // offsets and copy count become available to GetPrintInfo, while row operators and
            // formulas stay switched off.
            LoadXTem(mball, false, null, null, false, false);
        }

        /// <summary>
        /// 加载票证模版
        /// </summary>
        /// <param name="mball">票证模版结构定义</param>
        /// <param name="pmInitialData">单头初始化数据</param>
        /// <param name="gridInitialData">一行初始化表格数据</param>
        public void LoadXTem(String mball, Hashtable pmInitialData, Hashtable gridInitialData)
        {
            // Builds the UI with the row add and remove buttons shown and formulas wired.
            LoadXTem(mball, pmInitialData, gridInitialData, true, true);
        }

        /// <summary>
        /// 加载票证模版
        /// </summary>
        /// <param name="mball">票证模版结构定义</param>
        /// <param name="pmInitialData">单头初始化数据</param>
        /// <param name="gridInitialData">一行初始化表格数据</param>
        /// <param name="showRowOperator">是否可以编辑行按钮(添加和删除)</param>
        public void LoadXTem(String mball, Hashtable pmInitialData, Hashtable gridInitialData, bool showRowOperator)        
        {
            // One flag drives both the row buttons and the formula wiring.
            LoadXTem(mball, pmInitialData, gridInitialData, showRowOperator, showRowOperator);
        }

        /// <summary>
        /// 加载票证模版
        /// </summary>
        /// <param name="mball">票证模版结构定义</param>
        /// <param name="pmInitialData">单头初始化数据</param>
        /// <param name="gridInitialData">一行初始化表格数据</param>
        /// <param name="showRowOperator">是否可以编辑行按钮(添加和删除)</param>
        /// <param name="loadFormula">是否计算公式</param>
        public void LoadXTem(String mball, Hashtable pmInitialData, Hashtable gridInitialData, bool showRowOperator, bool loadFormula)
        {
            LoadXTem(mball, true, pmInitialData, gridInitialData, showRowOperator, loadFormula);
        }

        /// <summary>
        /// Order matters here: lookup views and assemblies first, then descriptors, which query
        /// those views and convert millimetres through globalGPI, then page settings, and only then
        /// controls, formulas, panel size and tab order. Calling it a second time appends another
        /// set of descriptors to FPControlsDiscs.
        /// </summary>
        private void LoadXTem(String mball, bool createUI, Hashtable pmInitialData, Hashtable gridInitialData, bool showRowOperator, bool loadFormula)
        {
            // Ltype must precede InitUIs because CreateControl resolves types through the
            // assemblies it finds; LoadFBMBDE must precede InitFPControlDiscs, which filters the
            // views it creates.
            Ltype();
            LoadFBMBDE();

            XmlDocument xmlDoc = new XmlDocument();
            // Malformed XML throws here, before any descriptor has been added.
            xmlDoc.LoadXml(mball);

            XmlNode xnVersion = xmlDoc.SelectSingleNode("root/version");
            if (xnVersion != null)
            {
                version = xnVersion.InnerText;
            }

            // Each element child becomes one descriptor. The generated CTR-prefixed ID is kept for
            // ordinary controls and replaced by cell_id or grid_id when present, so that the
            // grid's items entries can find their cells.
            XmlNodeList mxdatalist = xmlDoc.SelectNodes("root/mxdata/*");//--mx
            foreach (XmlNode mxdata in mxdatalist)
            {
                ControlDiscrit ctrldiscrit = new ControlDiscrit();
                ctrldiscrit.ControlID = "CTR" + Guid.NewGuid().ToString().Replace("-", string.Empty);
                InitFPControlDiscs(ctrldiscrit, mxdata);
                FPControlsDiscs.Add(ctrldiscrit);
            }

            XmlNode xnPageSize = xmlDoc.SelectSingleNode("root/pageSize");
            XmlNode xnXMM = xmlDoc.SelectSingleNode("root/X_MM");
            XmlNode xnYMM = xmlDoc.SelectSingleNode("root/Y_MM");
            if (xnPageSize != null)
            {
                paperType = xnPageSize.InnerText;
            }
            // A missing node leaves that side at 0, while one that does not parse becomes 210 or
            // 297 mm: X_MM "abc" gives a width of 210, and a template without Y_MM gives a height
            // of 0.
            float x = 0, y = 0;
            if (xnXMM != null)
            {
                if (!float.TryParse(xnXMM.InnerText, out x))
                {
                    x = 210;
                }
            }
            if (xnYMM != null)
            {
                if (!float.TryParse(xnYMM.InnerText, out y))
                {
                    y = 297;
                }
            }
            this.paperSize = new SizeF(x, y);

            // Each offset keeps its current value when its node is missing or not a number.
            XmlNode xnPrintOffsetX = xmlDoc.SelectSingleNode("root/printOffset/x");
            if (xnPrintOffsetX != null)
            {
                float fx = 0;
                if (float.TryParse(xnPrintOffsetX.InnerText, out fx))
                {
                    this.printOffset.X = fx;
                }
            }
            XmlNode xnPrintOffsetY = xmlDoc.SelectSingleNode("root/printOffset/y");
            if (xnPrintOffsetY != null)
            {
                float fy = 0;
                if (float.TryParse(xnPrintOffsetY.InnerText, out fy))
                {
                    this.printOffset.Y = fy;
                }
            }
            XmlNode xnDYLS = xmlDoc.SelectSingleNode("root/DYLS");
            if (xnDYLS != null)
            {
                int i = 1;
                // A DYLS text that does not parse leaves printCopies unchanged, even though
                // TryParse sets the local to 0.
                if (int.TryParse(xnDYLS.InnerText, out i))
                {
                    this.printCopies = i;
                }
            }
            if (createUI)
            {
                // Created before InitUIs because both the header inputs and the first body row
                // register their field rules on it.
                this.validator = new ContainerControlValidator(this, errProvider);
                // Null initial data becomes an empty table so the Contains lookups made while
                // building controls and rows need no null checks.
                if (pmInitialData == null)
                {
                    this.pmInitialData = new Hashtable();
                }
                else
                {
                    this.pmInitialData = pmInitialData;
                }
                if (gridInitialData == null)
                {
                    this.gridInitialData = new Hashtable();
                }
                else
                {
                    this.gridInitialData = gridInitialData;
                }
                // Both flags must be stored before InitUIs: InitTablePan adds the first row, which
                // reads loadFormula, and calls RedrawGrid, which reads showRowOperator.
                this.showRowOperator = showRowOperator;
                this.loadFormula = loadFormula;
                InitUIs();
                if (loadFormula)
                {
                    // Wires only the direct children of panel1, that is the header inputs; row
                    // inputs are wired one row at a time in AddGirdBankRow.
                    AddFormulaEvent(this.panel1);
                }
                // SetPaperSize needs paperSize and the grid header, both set above; ResetTabIndex
                // then orders the tab stops and focuses the first enabled input.
                SetPaperSize();
                ResetTabIndex();
            }
            else
            {
                // Without a UI both features stay off whatever the caller passed.
                this.showRowOperator = false;
                this.loadFormula = false;
            }
            this.isLoaded = true;
        }

        /// <summary>
        /// 加载设计器
        /// </summary>
        /// <param name="designerInfo"></param>
        public void LoadDesigner(DesignerInfo designerInfo)
        {
            // Design mode makes InitUIs show inputs read-only, skip initial data and field rules,
            // build the design surface for a custom frame, and call CustomGrid instead of adding a
            // body row.
            this.designMode = true;
            this.designerInfo = designerInfo;

            Ltype();
            LoadFBMBDE();

            // Saved custom columns come back from a binary blob; when none were saved, an empty
            // list lets CustomGrid and GetDesignerInfo iterate without special cases.
            if (string.IsNullOrEmpty(designerInfo.ZdypmGridItem))
            {
                zydGridCellPropertyList = new List<ZDYGridCellProperty>();
            }
            else
            {
                zydGridCellPropertyList = (List<ZDYGridCellProperty>)Utility.BinaryDeserialize(designerInfo.ZdypmGridItem);
            }
            // Unlike LoadXTem, this path empties the descriptor list first, so loading the
            // designer again does not duplicate controls.
            this.FPControlsDiscs.Clear();
            // FPMB is JSON on this path; Json.NET turns it into XML, and the paths below match
            // only if its single top-level property is named root.
            XmlDocument xmlDoc = (XmlDocument)JsonConvert.DeserializeXmlNode(designerInfo.FPMB);

            XmlNode xnVersion = xmlDoc.SelectSingleNode("root/version");
            if (xnVersion != null)
            {
                version = xnVersion.InnerText;
            }

            XmlNodeList mxdatalist = xmlDoc.SelectNodes("root/mxdata/*");//--mx
            foreach (XmlNode mxdata in mxdatalist)
            {
                ControlDiscrit ctrldiscrit = new ControlDiscrit();
                ctrldiscrit.ControlID = "CTR" + Guid.NewGuid().ToString().Replace("-", string.Empty);
                this.InitFPControlDiscs(ctrldiscrit, mxdata);
                this.FPControlsDiscs.Add(ctrldiscrit);
            }
            // InitFPControlDiscs has already filled itemFormulae from the lookup tables; a saved
            // formula list, when present, replaces that list as a whole.
            InitUIs();
            if (!string.IsNullOrEmpty(designerInfo.Formula))
            {
                this.itemFormulae = (List<ItemFormula>)Utility.BinaryDeserialize(designerInfo.Formula);
            }

            // Paper size is read here after the controls are built but before SetPaperSize uses
            // it; print offsets and copy count are not read on this path.
            XmlNode xnPageSize = xmlDoc.SelectSingleNode("root/pageSize");
            XmlNode xnXMM = xmlDoc.SelectSingleNode("root/X_MM");
            XmlNode xnYMM = xmlDoc.SelectSingleNode("root/Y_MM");
            if (xnPageSize != null)
            {
                paperType = xnPageSize.InnerText;
            }
            float x = 0, y = 0;
            if (xnXMM != null)
            {
                if (!float.TryParse(xnXMM.InnerText, out x))
                {
                    x = 210;
                }
            }
            if (xnYMM != null)
            {
                if (!float.TryParse(xnYMM.InnerText, out y))
                {
                    y = 297;
                }
            }
            this.paperSize = new SizeF(x, y);

            SetPaperSize();
            ResetTabIndex();
            this.isLoaded = true;
        }

        /// <summary>
        /// 获取设计置信
        /// </summary>
        /// <returns></returns>
        public DesignerInfo GetDesignerInfo()
        {
            // Packs the designer state: surface code, custom columns, formulas, and AllCode, the
            // template XML with everything from the designer merged in.
            DesignerInfo info = new DesignerInfo();
            // Without a design surface the surface code is stored as an empty string.
            if (hostLoader != null)
            {
                info.ZdypmItem = hostLoader.GetCode();
            }
            else
            {
                info.ZdypmItem = string.Empty;
            }
            // Custom columns and formulas are serialised as binary blobs, the same form
            // LoadDesigner reads back.
            info.ZdypmGridItem = Utility.BinarySerialize(zydGridCellPropertyList);
            info.Formula = Utility.BinarySerialize(itemFormulae);

            #region 合并自定义控件到票证模版
            // Each design-surface control serialises to an XML fragment; wrapping them in one root
            // element lets them be parsed as a single document.
            StringBuilder sb = new StringBuilder();
            sb.Append("<root>");
            foreach (ControlProperty cp in pmZDYControls)
            {
                sb.Append(cp.Serialize());
            }
            sb.Append("</root>");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sb.ToString());

            // Starts again from the JSON template given to LoadDesigner, so repeated calls do not
            // merge the designer controls twice into the result.
            XmlDocument fpmbDoc = (XmlDocument)JsonConvert.DeserializeXmlNode(designerInfo.FPMB);
            // ImportNode copies the fragment into fpmbDoc, since nodes can be appended only inside
            // the document that owns them.
            XmlNode node1 = fpmbDoc.ImportNode(xmlDoc.FirstChild, true);
            XmlNode root = fpmbDoc.SelectSingleNode("root/mxdata");

            XmlNodeList nodes = node1.ChildNodes;
            // AppendChild moves each node out of node1 and shrinks its child list, so the count is
            // taken first and index 0 is used each time: with three children nodes[0] is moved
            // three times.
            int count = nodes.Count;
            for (int i = 0; i < count; i++)
            {
                root.AppendChild(nodes[0]);
            }
            #endregion

            #region zdyGrid
            // Finds the grid's ID node anywhere under mxdata; its parent is the grid definition
            // that receives the custom columns.
            XmlNode gridid = fpmbDoc.SelectSingleNode("root/mxdata//grid_id");
            if (gridid != null)
            {
                sb.Remove(0, sb.Length);
                sb.Append("<root>");
                // Each custom column is tied to the header table, serialised as a cell definition,
                // and listed as an extra items entry on the grid, so the grid refers to it by
                // CellID like any template cell.
                foreach (ZDYGridCellProperty zgp in zydGridCellPropertyList)
                {
                    zgp.ParentID = this.gridheaderctl.Name;
                    sb.Append(zgp.Serialize());
                    XmlNode items = fpmbDoc.CreateElement("items");
                    items.InnerText = zgp.CellID;
                    gridid.ParentNode.AppendChild(items);
                }
                sb.Append("</root>");
                // The column count grows by the number of custom columns, e.g. col 5 with 2 custom
                // columns becomes 7; a col text that is not a number is left as it is.
                XmlNode colxml = gridid.ParentNode.SelectSingleNode("col");
                int colitems = 0;
                if (int.TryParse(colxml.InnerText, out colitems))
                {
                    colxml.InnerText = (colitems + zydGridCellPropertyList.Count).ToString();
                }
                XmlDocument xmlzdyDoc = new XmlDocument();
                xmlzdyDoc.LoadXml(sb.ToString());

                // The same move-by-index loop appends the custom cell definitions to mxdata.
                root = fpmbDoc.SelectSingleNode("root/mxdata");
                node1 = fpmbDoc.ImportNode(xmlzdyDoc.FirstChild, true);

                nodes = node1.ChildNodes;
                count = nodes.Count;
                for (int i = 0; i < count; i++)
                {
                    root.AppendChild(nodes[0]);
                }
            }
            #endregion

            string Express = string.Empty;
            XmlNode itemNode;
            XmlNode formulaNode;
            // Each formula is attached as a formula element beside the first DataElement node
            // (header items) or DataElement4CELL node (grid items) whose text equals its code; a
            // formula whose code has no such node is left out of AllCode.
            foreach (ItemFormula tif in itemFormulae)
            {
                Express = string.Empty;
                if (tif.ItemType == ItemFormula.Type.PM)
                {
                    Express = "//DataElement[.='" + tif.Code + "']";
                }
                else
                {
                    Express = "//DataElement4CELL[.='" + tif.Code + "']";
                }
                itemNode = fpmbDoc.SelectSingleNode(Express);
                if (itemNode != null)
                {
                    formulaNode = fpmbDoc.CreateElement("formula");
                    formulaNode.InnerText = tif.Formula;
                    itemNode.ParentNode.AppendChild(formulaNode);
                }
            }
            info.AllCode = fpmbDoc.OuterXml;
            return info;
        }//--getdesigner

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="datasource">键值对，键为单据元素代码，值为单据元素值，表格数据设置为表格元素代码，表格行元素代码，表格元素值。</param>
        public void LoadFpD(Hashtable datasource)
        {
            // Layout is suspended while many Text values change and rows are rebuilt, and resumed
            // once at the end.
            SuspendLayout();
            IDictionaryEnumerator em = datasource.GetEnumerator();
            while (em.MoveNext())
            {
                string key = em.Key.ToString();
                object data = em.Value;
                // Scalar values go to header inputs only: the first direct child of panel1 whose
                // Tag equals the key exactly, case included. A key of "qrcode" sets the image path
                // of the QR picture box instead.
                if (data is string)
                {
                    foreach (Control ctrl in panel1.Controls)
                    {
                        if ((ctrl is TextBox || ctrl is ComboBoxEdit || ctrl is DateEdit || ctrl is TextEdit) && ctrl.Tag != null && ctrl.Tag.ToString() == key)
                        {
                            ctrl.Text = data.ToString();
                            break;
                        }
                        else if (ctrl is PictureBox && key == "qrcode" && ctrl.Tag != null && ctrl.Tag.ToString() == "qrcode")
                        {
                            ((PictureBox)ctrl).ImageLocation = data.ToString();
                            break;
                        }
                    }
                }

                List<Hashtable> listRowData;
                // Any List<Hashtable> value replaces the body rows of the one grid, whatever key
                // it is stored under.
                if (data is List<Hashtable>)
                {
                    listRowData = (List<Hashtable>)data;
                    // An empty list leaves the current rows untouched.
                    if (listRowData.Count > 0)
                    {
                        int rowindex = 0;
                        // All row bookkeeping is reset before new rows are added, so
                        // AddGirdBankRow numbers the new rows from 0 again.
                        contents = new SortedList<int, Control[]>();
                        foreach (int key1 in dicGridRowControls.Keys)
                        {
                            foreach (Control ctrl in dicGridRowControls[key1])
                            {
                                Control row = ctrl;
                                // The old inputs are set to "0" and lose their field rules before
                                // the maps holding them are cleared.
                                row.Text = "0";
                                validator.RemoveControl(row);
                            }
                        }
                        dicGridFormula.Clear();
                        dicGridRowControls.Clear();
                        foreach (Hashtable tempdata in listRowData)
                        {
                            Hashtable rowKeyValues = tempdata;
                            // The first pass only creates one blank row per entry; values are
                            // assigned after RedrawGrid has placed the rows.
                            AddGirdBankRow();
                        }
                        RedrawGrid();
                        foreach (Hashtable tempdata in listRowData)
                        {
                            Hashtable rowKeyValues = tempdata;
                            // rowindex matches the keys 0, 1, 2 created above because rows were
                            // added in list order; a cell is filled only when the row table has
                            // its Tag as a key.
                            foreach (Control c in dicGridRowControls[rowindex])
                            {
                                Control temp = c;
                                if (temp.Tag != null && rowKeyValues.Contains(temp.Tag.ToString()))
                                {
                                    temp.Text = rowKeyValues[temp.Tag.ToString()].ToString();
                                }
                            }
                            rowindex++;
                        }
                    }
                }
            }
            ResumeLayout();
        }

        /// <summary>
        /// 获取控件指定事件的委托列表
        /// </summary>
        /// <param name="control"></param>
        /// <param name="eventname"></param>
        /// <returns></returns>
        public Delegate[] ClearEvent(TextEdit control, string eventname)
        {
            // Reads, without changing them, the handlers attached to a TextEdit event. Reflection
            // fetches the control's non-public Events list and the static key field named "Event"
            // plus the event name, and the delegate stored under that key yields the invocation
            // list. A null control, an empty name or no attached handler returns null.
            if (control == null) return null;
            if (string.IsNullOrEmpty(eventname)) return null;
            BindingFlags bindingflag = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            BindingFlags staticflag = BindingFlags.Static | BindingFlags.NonPublic;
            global::System.Type type = typeof(TextEdit);

            global::System.Reflection.PropertyInfo pInfo = type.GetProperty("Events", bindingflag);
            EventHandlerList eventlist = (EventHandlerList)pInfo.GetValue(control, null);

            System.Reflection.FieldInfo keyTextChangedInstance = typeof(TextEdit).GetField("Event" + eventname, staticflag);
            Delegate textchangedhandle = eventlist[keyTextChangedInstance.GetValue(control)];
            if (textchangedhandle == null) return null;
            EventInfo info = type.GetEvent(eventname);
            return textchangedhandle.GetInvocationList();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns>键值对，键为单据元素代码，值为单据元素值，表格数据设置为表格元素代码，表格行元素代码，表格元素值</returns>
        public Hashtable GetFpD()
        {
            // Header inputs map their Tag to trimmed text, or to an empty string when blank; each
            // tagged table maps its Tag to a list holding one Hashtable per table row.
            Hashtable temp = new Hashtable();
            foreach (Control ctrl in panel1.Controls)
            {
                if ((ctrl is TextBox || ctrl is ComboBoxEdit || ctrl is DateEdit || ctrl is TextEdit) && ctrl.Tag != null)
                {
                    if (string.IsNullOrWhiteSpace(ctrl.Text))
                    {
                        temp[ctrl.Tag.ToString()] = string.Empty;
                    }
                    else
                    {
                        temp[ctrl.Tag.ToString()] = ctrl.Text.Trim();
                    }
                }
                // The body table enters here through its Tag "XMMXs"; the header table enters only
                // if its descriptor gave it a data element Tag.
                if (ctrl is TableLayoutPanel && ctrl.Tag != null)
                {
                    List<Hashtable> rowControls = new List<Hashtable>();
                    temp[ctrl.Tag.ToString()] = rowControls;

                    for (int i = 0; i < ((TableLayoutPanel)ctrl).RowCount; i++)
                    {
                        Hashtable cellControls = new Hashtable();
                        for (int j = 0; j < ((TableLayoutPanel)ctrl).ColumnCount; j++)
                        {
                            // Cells are read by position in row-major order, which is how
                            // RedrawGrid adds them: with 3 columns, row 1 column 2 is Controls[5].
                            Control c = ((TableLayoutPanel)ctrl).Controls[i * ((TableLayoutPanel)ctrl).ColumnCount + j];
                            // A currency panel is replaced by its first child that is not a Label,
                            // the input; a panel holding only labels yields null and contributes
                            // nothing.
                            if (c is Panel)
                            {
                                Control temp1 = null;
                                foreach (Control c1 in ((Panel)c).Controls)
                                {
                                    if (c1 is Label)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        temp1 = c1;
                                        break;
                                    }
                                }
                                c = temp1;
                            }
                            if (c != null && c.Tag != null)
                            {
                                if (string.IsNullOrWhiteSpace(c.Text))
                                {
                                    cellControls[c.Tag.ToString()] = string.Empty;
                                }
                                else
                                {
                                    cellControls[c.Tag.ToString()] = c.Text.Trim();
                                }
                            }
                        }
                        rowControls.Add(cellControls);
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// 获取定义数据元代码（单头、表体）
        /// </summary>
        /// <returns></returns>
        public Hashtable GetDataElement()
        {
            // The returned table holds the live pmDE and gridDE lists, not copies of them.
            return new Hashtable { { "PM", pmDE }, { "Grid", gridDE } };
        }

        /// <summary>
        /// 弹出公式编辑器
        /// </summary>
        public void ShowFormulaEditor()
        {
            // Once changed is true, a dialog that reports no change does not clear it.
            FPFormula fp = new FPFormula(this.itemFormulae);
            if(fp.ShowDialog() == DialogResult.OK)
            {
                if(!changed)
                {
                    changed = fp.Changed;
                }
            }
        }

        /// <summary>
        /// 设置单据元素状态（不可用）
        /// </summary>
        /// <param name="des">单据元素标识集合</param>
        /// <param name="enabled">状态</param>
        public void SetEnabled(string[] des, bool enabled)
        {
            // Matching ignores case. In the header only the first control with the tag is changed;
            // in the body every row's matching input is changed, including inputs inside currency
            // panels.
            if (des == null)
            {
                throw new ArgumentNullException("des");
            }
            string tmp, tag;
            foreach (string de in des)
            {
                tmp = de.ToLower();
                foreach (object obj in panel1.Controls)
                {
                    Control ctrl = (Control)obj;
                    if (ctrl.Tag == null)
                    {
                        continue;
                    }
                    tag = ctrl.Tag.ToString().ToLower();
                    if (tag == tmp)
                    {
                        ctrl.Enabled = enabled;
                        break;
                    }
                }
                if (null != this.contenttabctrl)
                {
                    foreach (object obj in contenttabctrl.Controls)
                    {
                        Control ctrl = (Control)obj;
                        //处理是否含币别标签的情况
                        if (ctrl is Panel)
                        {
                            foreach (Control p in ((Panel)ctrl).Controls)
                            {
                                if (p.Tag == null)
                                {
                                    continue;
                                }
                                tag = p.Tag.ToString().ToLower();
                                if (tag == tmp)
                                {
                                    p.Enabled = enabled;
                                }
                            }
                        }
                        else
                        {
                            if (ctrl.Tag == null)
                            {
                                continue;
                            }
                            tag = ctrl.Tag.ToString().ToLower();
                            if (tag == tmp)
                            {
                                ctrl.Enabled = enabled;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置表体添加按钮状态
        /// </summary>
        /// <param name="enabled">是否激活</param>
        public void SetEnableAddRowButton(bool enabled)
        {
            // RedrawGrid replaces this button with a new one, so the setting has to be applied
            // again after a row is added or removed.
            if (this.addRowButton != null)
            {
                this.addRowButton.Enabled = enabled;
            }
        }

        /// <summary>
        /// 设置表体删除按钮状态
        /// </summary>
        /// <param name="enabled">是否激活</param>
        public void SetEnableRemoveRowButtons(bool enabled)
        {
            // The list also holds buttons from earlier redraws, and all of them are set.
            if (this.removeRowButtons != null)
            {
                foreach (Control c in this.removeRowButtons)
                {
                    c.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// 获取单据元素控件
        /// </summary>
        /// <param name="de"></param>
        /// <returns>返回指定的单头对象或者表体列对象</returns>
        public List<Control> GetControls(string de)
        {
            // A null, empty or whitespace code throws. A header match returns at once as a
            // one-element list; otherwise every matching input in all body rows is returned, and
            // no match gives an empty list.
            if (string.IsNullOrEmpty(de) || de.Trim().Length == 0)
            {
                throw new ArgumentNullException("de");
            }
            string tmp = de.ToLower();
            string tag;
            List<Control> controls = new List<Control>();
            foreach (object obj in panel1.Controls)
            {
                Control ctrl = (Control)obj;
                if (ctrl.Tag == null)
                {
                    continue;
                }
                tag = ctrl.Tag.ToString().ToLower();
                if (tag == tmp)
                {
                    controls.Add(ctrl);
                    return controls;
                }
            }
            if (null != this.contenttabctrl)
            {
                foreach (object obj in contenttabctrl.Controls)
                {
                    Control ctrl = (Control)obj;
                    //处理是否含币别标签的情况
                    if (ctrl is Panel)
                    {
                        foreach (Control p in ((Panel)ctrl).Controls)
                        {
                            if (p.Tag == null)
                            {
                                continue;
                            }
                            tag = p.Tag.ToString().ToLower();
                            if (tag == tmp)
                            {
                                controls.Add(p);
                            }
                        }
                    }
                    else
                    {
                        if (ctrl.Tag == null)
                        {
                            continue;
                        }
                        tag = ctrl.Tag.ToString().ToLower();
                        if (tag == tmp)
                        {
                            controls.Add(ctrl);
                        }
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// 显示或隐藏操作行按钮
        /// </summary>
        /// <param name="showRowOperator"></param>
        public void ShowRowOperator(bool showRowOperator)
        {
            // The stored flag also decides whether later RedrawGrid calls build the buttons;
            // before any grid exists only the flag is stored.
            this.showRowOperator = showRowOperator;
            if (this.operpan == null)
            {
                return;
            }
            this.operpan.Visible = showRowOperator;
        }

        public void EnableGridRowValidation(int rowIndex, bool isEnable)
        {
            EnableGridRowValidation(new int[] { rowIndex }, isEnable);
        }

        public void EnableGridRowValidation(int[] rowsIndex, bool isEnable)
        {
            // Sets CausesValidation on every cell of each listed body row; for currency cells this
            // is the wrapping Panel, not the input inside. A body table must already exist.
            foreach (int r in rowsIndex)
            {
                foreach (Control ctr in contenttabctrl.Controls)
                {
                    if (contenttabctrl.GetRow(ctr) == r)
                    {
                        ctr.CausesValidation = isEnable;
                    }
                }
            }
        }


        /// <summary>
        /// 表体删除行
        /// </summary>
        /// <param name="rowindex"></param>
        public void RemoveGridRow(int rowindex)
        {
            #region 删除row记录
            // The row must exist in dicGridRowControls, otherwise the indexer throws. Its inputs
            // are set to "0" and removed from validation.
            foreach (Control c in dicGridRowControls[rowindex])
            {
                c.Text = "0";
                validator.RemoveControl(c);
            }
            // After removal the remaining keys have a gap, e.g. 0 and 2 after removing 1 from 0,
            // 1, 2.
            this.contents.Remove(rowindex);
            this.dicGridFormula.Remove(rowindex);
            this.dicGridRowControls.Remove(rowindex);
            #endregion

            #region 重置GridRow记录序号
            // Renumbering in sorted order gives 0 and 1 again, so the keys match the row positions
            // that RedrawGrid and link_Click use.
            SortedList<int, Control[]> tempcontents = new SortedList<int, Control[]>();
            int i = 0;
            foreach (Control[] c in this.contents.Values)
            {
                tempcontents.Add(i, c);
                i++;
            }
            this.contents = tempcontents;

            // The row-control and formula maps are renumbered the same way, following their
            // enumeration order.
            i = 0;
            Dictionary<int, List<Control>> tempdicGridRowControls = new Dictionary<int, List<Control>>();
            foreach (KeyValuePair<int, List<Control>> kp in this.dicGridRowControls)
            {
                tempdicGridRowControls.Add(i, kp.Value);
                i++;
            }
            this.dicGridRowControls = tempdicGridRowControls;

            i = 0;
            Dictionary<int, Dictionary<string, Dictionary<string, string>>> tempdicGridFormula = new Dictionary<int, Dictionary<string, Dictionary<string, string>>>();
            foreach (KeyValuePair<int, Dictionary<string, Dictionary<string, string>>> kp in this.dicGridFormula)
            {
                tempdicGridFormula.Add(i, kp.Value);
                i++;
            }
            this.dicGridFormula = tempdicGridFormula;
            #endregion
        }


        /// <summary>
        /// 重画票面表格内容
        /// 在添加行时只重画表格内容，提高加载速度
        /// </summary>
        public void RedrawGrid()
        {
            // Without a grid template there is nothing to draw.
            if (this.gridheaderctl == null)
            {
                return;
            }
            this.panel1.SuspendLayout();
            // The old body table is taken off the sheet on every call and a new one is built from
            // contents.
            this.panel1.Controls.Remove(this.contenttabctrl);
            // With no rows no body table is added, although contenttabctrl still refers to the one
            // just removed.
            if (this.contents.Count > 0)
            {
                int rowCounts = this.contents.Count;
                // The column count comes from the first row, as every row is built with one cell
                // per header column.
                int columnCount = this.contents[0].Length;
                this.contenttabctrl = new TableLayoutPanel();
                this.contenttabctrl.Tag = "XMMXs";
                this.contenttabctrl.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                this.contenttabctrl.RowCount = rowCounts;
                this.contenttabctrl.ColumnCount = columnCount;
                // Placed directly under the header, 2 pixels higher so the borders overlap, and as
                // wide as the header.
                this.contenttabctrl.Location = new Point(this.gridheaderctl.Location.X, this.gridheaderctl.Location.Y + this.gridheaderctl.Height - 2);
                this.contenttabctrl.Width = this.gridheaderctl.Width;
                // Each body row is as tall as the header's first row plus 2 pixels of border: a
                // 25-pixel header row and 3 rows give 81 pixels.
                this.contenttabctrl.Height = (int)((this.gridheaderctl.RowStyles[0].Height + 2) * this.contents.Count);
                // Copying the header's column styles keeps the body columns aligned with the
                // header columns, including after Zoom changes them.
                foreach (ColumnStyle style in this.gridheaderctl.ColumnStyles)
                {
                    this.contenttabctrl.ColumnStyles.Add(new ColumnStyle(style.SizeType, style.Width));
                }
                int y = 0;
                foreach (Control[] row in this.contents.Values)
                {
                    int x = 0;
                    this.contenttabctrl.RowStyles.Add(new RowStyle(SizeType.Absolute, this.gridheaderctl.RowStyles[0].Height));
                    foreach (Control cell in row)
                    {
                        this.contenttabctrl.Controls.Add(cell, x, y);
                        x++;
                    }
                    y++;
                }
                this.panel1.Controls.Add(contenttabctrl);
            }

            // Row buttons exist only at runtime and only when row operators are shown.
            if (!this.designMode && this.showRowOperator)
            {
                #region 加号按钮
                PictureBox addbutton = new PictureBox();
                addbutton.Image = Resources.Glyph_Add1;
                addbutton.Name = "pbRowAdd";
                addbutton.SizeMode = PictureBoxSizeMode.CenterImage;
                addbutton.Dock = DockStyle.Fill;
                addbutton.Tag = "+";
                addbutton.Click += new EventHandler(link_Click);

                if (this.operpan != null)
                {
                    this.panel1.Controls.Remove(this.operpan);
                }
                this.operpan = new TableLayoutPanel();
                this.operpan.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                this.operpan.ColumnCount = 1;
                this.operpan.Width = 25;
                // The button column sits just left of the header, overlapping it by one pixel so
                // their borders meet.
                this.operpan.Location = new Point(this.gridheaderctl.Location.X - this.operpan.Width + 1, this.gridheaderctl.Location.Y);
                this.operpan.RowCount = 1;
                this.operpan.Height = this.gridheaderctl.Height;
                this.operpan.RowStyles.Add(new RowStyle(SizeType.Absolute, this.gridheaderctl.Height - 2));
                this.operpan.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25));
                this.operpan.Controls.Add(addbutton, 0, 0);
                this.addRowButton = addbutton;
                #endregion
            }
            // Remove buttons are built only when there are rows; button i goes into operator row
            // i+1 because row 0 holds the add button.
            if (!this.designMode && this.contents.Count > 0 && this.showRowOperator)
            {
                #region 减号按钮
                PictureBox removebutton = null;
                // The operator column spans the header and the whole body, less the 2-pixel
                // overlap.
                this.operpan.RowCount = this.contenttabctrl.RowCount + 1;
                this.operpan.Height = this.contenttabctrl.Height + this.gridheaderctl.Height - 2;
                for (int i = 0; i < this.contents.Count; i++)
                {
                    removebutton = new PictureBox();
                    removebutton.Image = Resources.Glyph_Remove1;
                    removebutton.Name = "pbRowDel";
                    removebutton.SizeMode = PictureBoxSizeMode.CenterImage;
                    removebutton.Dock = DockStyle.Fill;
                    removebutton.Tag = "-";
                    removebutton.Click += new EventHandler(link_Click);
                    // Every remove row gets the same percentage value, (operator height − first
                    // row height) / rows, e.g. (100 − 23) / 3 ≈ 25.7, so the buttons share the
                    // space below the add button equally.
                    this.operpan.RowStyles.Add(new RowStyle(SizeType.Percent, (this.operpan.Height - this.operpan.RowStyles[0].Height) / this.contents.Count));
                    this.operpan.Controls.Add(removebutton, 0, i + 1);
                    this.removeRowButtons.Add(removebutton);
                }
                #endregion
            }
            this.panel1.Controls.Add(this.operpan);

            this.panel1.ResumeLayout();
        }

        /// <summary>
        /// 设置TabIndex
        /// </summary>
        public void ResetTabIndex()
        {
            // All direct children of panel1, labels included, get consecutive TabIndex values in
            // the reading order defined by ControlLocationComparison.
            List<Control> ctrList = new List<Control>();
            Control ctr;

            foreach (object obj in panel1.Controls)
            {
                ctr = (Control)obj;
                ctrList.Add(ctr);
            }
            ctrList.Sort(ControlLocationComparison);

            for (int i = 0; i < ctrList.Count; i++)
            {
                ctrList[i].TabIndex = i;
            }

            // Focus goes to the first enabled input in that order, which places the caret there
            // after a load.
            foreach (Control c in ctrList)
            {
                ctr = c;
                if (ctr.Enabled && (ctr is TextBox || ctr is TextEdit || ctr is DateEdit || ctr is ComboBoxEdit))
                {
                    ctr.Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// 生成打印内容
        /// </summary>
        /// <param name="datasource">数据源</param>
        /// <returns></returns>
        public Bitmap BuildPrintOut(Hashtable datasource)
        {
            // Both page sides are converted with the horizontal DPI; the bitmap is in screen
            // pixels, not printer units.
            int paperWidth = GetLogicUnit(this.paperSize.Width, 0);
            int paperHeight = GetLogicUnit(this.paperSize.Height, 0);
            float gridHeight = 0;

            Bitmap bmp = new Bitmap(paperWidth, paperHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The page background is filled before anything is drawn over it.
                g.FillRegion(new SolidBrush(Color.WhiteSmoke), new Region(new Rectangle(0, 0, paperWidth, paperHeight)));
                Brush b = new SolidBrush(Color.Black);
                Pen pen = new Pen(b, 1);
                float width = 0;
                float height = 0;
                float x = 0;
                float y = 0;
                float g_x = 0;
                float g_y = 0;
                float g_width = 0;
                float g_cell_width = 0;
                float g_height = 0;
                // 1.6 mm in pixels, added to every column width as cell padding when the grid is
                // drawn.
                float cellHeight = GetLogicUnit(1.6f, 0);
                string contentstr = string.Empty;
                // Only the first grid descriptor is used; its position and height frame the header
                // and the rows.
                ControlDiscrit gridCtr = FPControlsDiscs.Find(con => con.JType == "grid");
                if (gridCtr != null)
                {
                    g_x = (float)gridCtr.XPos;
                    g_y = (float)gridCtr.YPos;
                    g_width = gridCtr.Width;
                    // A header that carries notes under its captions is drawn twice as tall, less
                    // 6 pixels.
                    if (gridHeaderNote)
                    {
                        g_height = gridCtr.Height * 2 - 6;
                    }
                    else
                    {
                        g_height = gridCtr.Height;
                    }
                }
                // Descriptors are drawn in template order at their unzoomed pixel positions.
                foreach (ControlDiscrit ctr in FPControlsDiscs)
                {
                    width = ctr.Width;
                    height = ctr.Height;
                    x = ctr.XPos;
                    y = ctr.YPos;
                    Font font = null;
                    // A font option needs a matching font_size option; without a font option the
                    // default face at 10.5 points is used.
                    if (ctr.OptionParams.ContainsKey("font"))
                    {
                        font = new Font(ctr.OptionParams["font"].ToString(), float.Parse(ctr.OptionParams["font_size"].ToString()), GraphicsUnit.Point);
                    }
                    else
                    {
                        font = new Font("宋体", 10.5f, GraphicsUnit.Point);
                    }
                    switch (ctr.JType)
                    {
                        case "label":
                            {
                                // A label without content is skipped entirely.
                                if (ctr.OptionParams["content"] == null)
                                {
                                    continue;
                                }
                                contentstr = ctr.OptionParams["content"].ToString();

                                #region 以下实现文字竖直显示
                                // Vertical text is drawn with a vertical string format and does
                                // not reach the normal horizontal draw below.
                                if (ctr.OptionParams.ContainsKey("writingMode") && ctr.OptionParams["writingMode"].ToString() == "tb-rl")
                                {
                                    StringFormat drawFormat = new StringFormat(StringFormatFlags.DirectionVertical);
                                    g.DrawString(contentstr, font, b, x, y, drawFormat);
                                    font.Dispose();
                                    continue;
                                }
                                #endregion

                                g.DrawString(contentstr, font, b, x, y);
                                break;
                            }
                        case "line":
                            {
                                Color bcolor = ctr.OptionParams.ContainsKey("line_color") ? ColorTranslator.FromHtml(ctr.OptionParams["line_color"].ToString()) : Color.Black;
                                float bsize = 1.0f;
                                if (ctr.OptionParams.ContainsKey("line_size"))
                                {
                                    float.TryParse(ctr.OptionParams["line_size"].ToString(), out bsize);
                                }
                                Pen bpen = new Pen(bcolor, bsize);
                                g.DrawLine(bpen, GetLogicUnit(float.Parse(ctr.OptionParams["beginX_mm"].ToString()) * this.zoomSize, 0) + this.panel1.AutoScrollPosition.X,
                                GetLogicUnit(float.Parse(ctr.OptionParams["beginY_mm"].ToString()) * this.zoomSize, 0) + this.panel1.AutoScrollPosition.X,
                                GetLogicUnit(float.Parse(ctr.OptionParams["endX_mm"].ToString()) * this.zoomSize, 0) + this.panel1.AutoScrollPosition.X,
                                GetLogicUnit(float.Parse(ctr.OptionParams["endY_mm"].ToString()) * this.zoomSize, 0) + this.panel1.AutoScrollPosition.X);
                                bpen.Dispose();
                                break;
                            }
                        // The grid itself produces nothing here; its header and rows come from the
                        // grid_cell descriptors and the row data.
                        case "grid":
                            continue;
                        case "grid_cell":
                            {
                                // Header captions are drawn unless the grid's printflag is
                                // "false".
                                if (null != gridCtr && gridCtr.OptionParams.Contains("printflag") && gridCtr.OptionParams["printflag"] != null && gridCtr.OptionParams["printflag"].ToString().ToLower() == "false")
                                {
                                }
                                else
                                {
                                    if (ctr.OptionParams["content"] == null)
                                    {
                                        continue;
                                    }
                                    contentstr = ctr.OptionParams["content"].ToString();
                                    // A BZ note is drawn as a second line under the caption.
                                    if (ctr.OptionParams.Contains("BZ") && (!string.IsNullOrWhiteSpace(ctr.OptionParams["BZ"].ToString())))
                                    {
                                        contentstr = contentstr + Environment.NewLine + ctr.OptionParams["BZ"].ToString();
                                    }
                                    if (null != gridCtr)
                                    {
                                        // Each header column is widened by the cellHeight padding;
                                        // a separator is drawn before every column except the
                                        // first, whose running offset is still 0.
                                        width = width + cellHeight;
                                        if (g_cell_width > 0)
                                        {
                                            g.DrawLine(pen, g_x + g_cell_width, g_y, g_x + g_cell_width, g_y + g_height + 2);
                                        }
                                        String align = "center";
                                        SizeF sf = g.MeasureString(contentstr, font);
                                        // Captions are centred in their column and placed 5 pixels
                                        // below the top of the grid.
                                        g.DrawString(contentstr, font, b, g_x + g_cell_width + GetLeftOffset(sf.Width, width, align, 0), g_y + 5);
                                        g_cell_width = g_cell_width + width;
                                    }
                                }
                                break;
                            }
                        // The QR item draws the first PictureBox on panel1 that has an image path,
                        // at the image's own size.
                        case "qrcode":
                            {
                                foreach (Control ctr1 in panel1.Controls)
                                {
                                    if (ctr1 is PictureBox)
                                    {
                                        PictureBox pb = (PictureBox)ctr1;
                                        if (string.IsNullOrEmpty(pb.ImageLocation))
                                        {
                                            continue;
                                        }
                                        Image img = Image.FromFile(pb.ImageLocation);
                                        g.DrawImageUnscaled(img, (int)x, (int)y);
                                        break;
                                    }
                                }
                                break;
                            }
                        case "image":
                            {
                                if (ctr.OptionParams.ContainsKey("image_dm"))
                                {
                                    string dm = ctr.OptionParams["image_dm"].ToString();
                                    // Template images are fetched by their image_dm code and
                                    // stretched to the descriptor's pixel size; a null result
                                    // draws nothing.
                                    byte[] bytes = FPManage.GetFPMBImage(dm);
                                    if (bytes != null)
                                    {
                                        MemoryStream ms = new MemoryStream(bytes);
                                        g.DrawImage(System.Drawing.Image.FromStream(ms), new Rectangle((int)x, (int)y, ctr.Width, ctr.Height));
                                        ms.Close();
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                // Inputs print the datasource value stored under their DataElement
                                // code; without such a value nothing is drawn.
                                if (ctr.OptionParams.Contains("DataElement") && datasource.Contains(ctr.OptionParams["DataElement"].ToString()))
                                {
                                    contentstr = datasource[ctr.OptionParams["DataElement"].ToString()].ToString();
                                    if (width > 0)
                                    {
                                        SizeF sf = g.MeasureString(contentstr, font);
                                        // With a width, text wraps inside a box tall enough for
                                        // the estimated line count: 300 pixels of text in a
                                        // 100-pixel box gives 3 lines of the measured height plus
                                        // 1.
                                        gridHeight = (float)Math.Ceiling(sf.Width / width) * (sf.Height + 1);
                                        g.DrawString(contentstr, font, b, new RectangleF(x, y, width, gridHeight));
                                    }
                                    else
                                    {
                                        g.DrawString(contentstr, font, b, x, y);
                                    }
                                }
                                break;
                            }
                    }
                }
                // The total width drawn for the header becomes the width of the row table.
                g_width = g_cell_width;
                StringBuilder sb = new StringBuilder();
                IDictionaryEnumerator em = datasource.GetEnumerator();
                // The first List<Hashtable> in the datasource supplies the rows; the loop stops
                // after drawing it.
                while (em.MoveNext())
                {
                    string key = em.Key.ToString();
                    object data = em.Value;
                    if (data is List<Hashtable>)
                    {
                        g_cell_width = 0;
                        float temp_height = 0;
                        // All grid_cell descriptors in template order act as the columns; with
                        // none there is no table to draw.
                        List<ControlDiscrit> rowheader = FPControlsDiscs.FindAll(con => con.JType == "grid_cell");
                        if (rowheader == null || rowheader.Count == 0)
                        {
                            break;
                        }
                        g.DrawLine(pen, g_x, g_y + g_height, g_x + g_width, g_y + g_height);
                        List<Hashtable> rows = (List<Hashtable>)data;
                        ControlDiscrit discrit;
                        foreach (Hashtable row in rows)
                        {
                            // First pass: the row height is the tallest wrapped cell, e.g. text
                            // 250 pixels wide in a 100-pixel column needs 3 lines, so three line
                            // heights less 5; 6 pixels are added after the pass.
                            height = 0;
                            g_cell_width = 0;
                            foreach (ControlDiscrit col in rowheader)
                            {
                                discrit = col;
                                if (!discrit.OptionParams.Contains("DataElement4CELL") || !row.Contains(discrit.OptionParams["DataElement4CELL"].ToString()))
                                {
                                    continue;
                                }
                                width = discrit.Width;
                                contentstr = row[discrit.OptionParams["DataElement4CELL"].ToString()].ToString();
                                //新增是否金额需添加单位的标示
                                if (discrit.OptionParams.Contains("SFHB") && discrit.OptionParams["SFHB"].ToString().ToLower() == "true")
                                {
                                    contentstr = currencyText + contentstr;
                                }
                                SizeF sf = g.MeasureString(contentstr, new Font(discrit.OptionParams["font"].ToString(), float.Parse(discrit.OptionParams["font_size"].ToString())));
                                int rowNum = (int)Math.Ceiling((double)(sf.Width / width));//实际项展示行数
                                float tHeight = rowNum * sf.Height;
                                if (rowNum > 1)
                                {
                                    tHeight -= 5;
                                }
                                if (tHeight > height)
                                {
                                    height = tHeight;
                                }
                            }
                            height += 6;//加一行高度
                            // Second pass draws each value; columns with no value still advance
                            // the x position by their width, so later columns stay aligned with
                            // the header.
                            foreach (ControlDiscrit col in rowheader)
                            {
                                discrit = col;
                                width = discrit.Width;
                                width += cellHeight;
                                if (!discrit.OptionParams.Contains("DataElement4CELL") || !row.Contains(discrit.OptionParams["DataElement4CELL"].ToString()))
                                {
                                    g_cell_width += width;
                                    continue;
                                }
                                String align = "left";
                                if (discrit.OptionParams.Contains("cell_align"))
                                {
                                    align = discrit.OptionParams["cell_align"].ToString();
                                }
                                contentstr = row[discrit.OptionParams["DataElement4CELL"].ToString()].ToString();
                                //新增是否金额需添加单位的标示
                                if (discrit.OptionParams.Contains("SFHB") && discrit.OptionParams["SFHB"].ToString().ToLower() == "true")
                                {
                                    contentstr = currencyText + contentstr;
                                }
                                SizeF sf = g.MeasureString(contentstr, new Font(discrit.OptionParams["font"].ToString(), float.Parse(discrit.OptionParams["font_size"].ToString())));
                                
                                // Text starts 2 pixels in from the column edge, shifted by the
                                // alignment offset, and 5 pixels below the row top.
                                g.DrawString(contentstr, new Font(discrit.OptionParams["font"].ToString(), float.Parse(discrit.OptionParams["font_size"].ToString())), b, new RectangleF(g_x + g_cell_width + 2 + GetLeftOffset(sf.Width, width, align, 0), g_y + g_height + temp_height + 5, width, height), StringFormat.GenericTypographic);
                                // A vertical separator is drawn at the left of each filled cell.
                                g.DrawLine(pen, g_x + g_cell_width, g_y + g_height + temp_height, g_x + g_cell_width, g_y + g_height + temp_height + height);
                                g_cell_width += width;
                            }
                            // The next row starts lower by this row's height, and a horizontal
                            // rule closes the row.
                            temp_height += height;
                            g.DrawLine(pen, g_x, g_y + g_height + temp_height, g_x + g_width, g_y + g_height + temp_height);
                        }
                        // Finally an outline encloses the header and all rows.
                        g.DrawRectangle(pen, g_x, g_y, g_width, g_height + temp_height);
                        break;
                    }
                }
                // Extra contents are drawn at 100 % and without the scroll offset.
                DrawExtraContents(g, extraContents.ToArray(), false);
                pen.Dispose();
                b.Dispose();
            }
            return bmp;
        }

        /// <summary>
        /// 获取打印信息
        /// </summary>
        /// <param name="datasource">数据源</param>
        /// <returns></returns>
        public PrinterInfo GetPrintInfo(Hashtable datasource, bool printMuti = true, string printerName = null)
        {
            // Number of copies to lay out; it stays 1 unless printMuti is set.
            int temparry = 1;
            PrinterInfo info = new PrinterInfo();
            info.PaperType = paperType;
            System.Drawing.SizeF mysizeF = new SizeF(this.paperSize.Width, this.paperSize.Height);
            // With several copies the page grows along the offset direction: a positive X offset
            // sets the width, a positive Y offset the height, to printCopies times info.PaperSize
            // on that side.
            if (printMuti)
            {
                if (this.printOffset.X > 0)
                {
                    mysizeF.Width = printCopies * info.PaperSize.Width;
                }
                if (this.printOffset.Y > 0)
                {
                    mysizeF.Height = printCopies * info.PaperSize.Height;
                }
                temparry = this.printCopies;
            }
            info.PaperSize = mysizeF;

            // A named printer must exist, otherwise InvalidPrinterException is thrown; without a
            // name the default printer settings are used for measuring.
            System.Drawing.Printing.PrinterSettings definedPrinter = new PrinterSettings();
            if (!string.IsNullOrWhiteSpace(printerName))
            {
                definedPrinter.PrinterName = printerName;
                if (!definedPrinter.IsValid)
                {
                    throw new InvalidPrinterException(definedPrinter);
                }
            }

            // Output is two parallel lists: DYGS entries give position, width and font, DYNR
            // entries give the text or data, and both carry the same XMXH serial number so they
            // pair up. sbLines collects border segments as "x1,y1,x2,y2;".
            StringBuilder topSb = new StringBuilder();//打印格式
            StringBuilder bottomSb = new StringBuilder();//打印内容
            StringBuilder sbLines = new StringBuilder();//画线坐标
            topSb.Append("<DYGS>");
            bottomSb.Append("<DYNR>");
            ControlDiscrit gridCtr = FPControlsDiscs.Find(con => con.JType == "grid");
            float g_x, g_y, g_width, g_cell_width, g_height;
            g_x = 0;
            g_y = 0;
            g_width = 0;
            g_cell_width = 0;
            g_height = 0;
            float x = 0, y = 0, width = 0, height = 0, cellWidth = 0, cellHeight = 0;
            bool printGridHeader = false;
            bool hasFrameLineFlag = false;
            List<float> grid_cell_line = null;
            int printSerieNo = 0;
            float yOffset, xOffset;
            // Measuring in millimetres keeps MeasureString results in the same unit as the
            // template's _mm options, which this method uses directly instead of pixel positions.
            using (Graphics gg = CreateMeasurementGraphics(definedPrinter))
            {
                gg.PageUnit = GraphicsUnit.Millimeter;
                #region 打印内容
                // One pass per copy, each shifted by times multiplied by the offset: with a Y
                // offset of 100, the second copy (times 1) starts 100 mm lower.
                for (int times = 0; times < temparry; times++)
                {
                    g_cell_width = 0;
                    yOffset = times * printOffset.Y;
                    xOffset = times * printOffset.X;
                    if (null != gridCtr)
                    {
                        // The grid's X_mm, Y_mm and height_mm options are required whenever the
                        // template has a grid.
                        g_x = float.Parse(gridCtr.OptionParams["X_mm"].ToString()) + xOffset;
                        g_y = float.Parse(gridCtr.OptionParams["Y_mm"].ToString()) + yOffset;
                        g_height = float.Parse(gridCtr.OptionParams["height_mm"].ToString());
                        // Border lines are produced only when the grid's printBorder is "true";
                        // grid_cell_line then records each column's width.
                        if (gridCtr.OptionParams.Contains("printBorder") && gridCtr.OptionParams["printBorder"] != null && gridCtr.OptionParams["printBorder"].ToString().ToLower() == "true")
                        {
                            grid_cell_line = new List<float>();
                            hasFrameLineFlag = true;
                        }
                        // Header captions print only when printflag is explicitly "true", unlike
                        // other items, which print unless it is "false".
                        if (null != gridCtr && gridCtr.OptionParams.Contains("printflag") && gridCtr.OptionParams["printflag"] != null && gridCtr.OptionParams["printflag"].ToString().ToLower() == "true")
                        {
                            printGridHeader = true;
                        }
                    }
                    foreach (ControlDiscrit ctrE in FPControlsDiscs)
                    {
                        ControlDiscrit ctr = ctrE;
                        // Items skipped here do not take a serial number.
                        if (ctr.OptionParams.Contains("printflag") && ctr.OptionParams["printflag"] != null && ctr.OptionParams["printflag"].ToString().ToLower() == "false")
                        {
                            continue;
                        }
                        // x, y, width and height keep their values across descriptors, so an item
                        // that lacks one of these options takes the value of the previous item.
                        if (ctr.OptionParams.Contains("X_mm"))
                        {
                            x = float.Parse(ctr.OptionParams["X_mm"].ToString()) + xOffset;
                        }
                        if (ctr.OptionParams.Contains("Y_mm"))
                        {
                            y = float.Parse(ctr.OptionParams["Y_mm"].ToString()) + yOffset;
                        }
                        if (ctr.OptionParams.Contains("width_mm"))
                        {
                            width = float.Parse(ctr.OptionParams["width_mm"].ToString());
                        }
                        if (ctr.OptionParams.Contains("height_mm"))
                        {
                            height = float.Parse(ctr.OptionParams["height_mm"].ToString());
                        }
                        switch (ctr.JType)
                        {
                            case "label":
                                {
                                    if (ctr.OptionParams["content"] == null)
                                    {
                                        break;
                                    }

                                    #region 以下实现文字竖直显示
                                    // Vertical text is marked by an @ before the font name and has
                                    // no WIDTH attribute.
                                    if (ctr.OptionParams.ContainsKey("writingMode") && ctr.OptionParams["writingMode"].ToString() == "tb-rl")
                                    {
                                        topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" DYZT=\"@{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", x, y, ctr.OptionParams["font"].ToString(), ctr.OptionParams["font_size"].ToString(), printSerieNo);
                                    }
                                    else
                                    {
                                        topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", x, y, ctr.OptionParams["font"].ToString(), ctr.OptionParams["font_size"].ToString(), printSerieNo, 0);
                                    }
                                    #endregion
                                    // Content is XML-encoded so the DYNR string stays well formed.
                                    bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(ctr.OptionParams["content"].ToString()), printSerieNo);
                                    break;
                                }
                            case "grid":
                                break;
                            case "grid_cell":
                                {
                                    // Column widths are recorded for the border lines even when
                                    // captions are not printed.
                                    if (hasFrameLineFlag)
                                    {
                                        grid_cell_line.Add(width);
                                    }
                                    if (!printGridHeader)
                                    {
                                        break;
                                    }
                                    string align = "center";
                                    string t = ctr.OptionParams["content"].ToString().Trim();
                                    SizeF sf = gg.MeasureString(t, new Font(ctr.OptionParams["font"].ToString(), float.Parse(ctr.OptionParams["font_size"].ToString())), new PointF(0, 0), StringFormat.GenericTypographic);
                                    // A caption is centred with a 0.8 mm margin on each side and
                                    // given the column width less 1.6 mm.
                                    topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", g_x + g_cell_width + GetLeftOffset(sf.Width, width, align, 0.8f), g_y + 1, ctr.OptionParams["font"].ToString(), ctr.OptionParams["font_size"].ToString(), printSerieNo, width - 1.6f);
                                    bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(t), printSerieNo);
                                    // A BZ note becomes a separate item with its own serial number
                                    // at the bottom of the header; the first note also sets
                                    // cellHeight, which extends the header height before rows are
                                    // placed.
                                    if (ctr.OptionParams.Contains("BZ") && (!string.IsNullOrWhiteSpace(ctr.OptionParams["BZ"].ToString())))
                                    {
                                        printSerieNo += 1;
                                        t = ctr.OptionParams["BZ"].ToString().Trim();
                                        sf = gg.MeasureString(t, new Font(ctr.OptionParams["font"].ToString(), float.Parse(ctr.OptionParams["font_size"].ToString())), new PointF(0, 0), StringFormat.GenericTypographic);
                                        topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", g_x + g_cell_width + GetLeftOffset(sf.Width, width, align, 0.8f), g_y + g_height - 1, ctr.OptionParams["font"].ToString(), ctr.OptionParams["font_size"].ToString(), printSerieNo, width - 1.6f);
                                        bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(t), printSerieNo);
                                        if (cellHeight == 0)
                                        {
                                            cellHeight = g_height - 1;
                                        }
                                    }
                                    g_cell_width = g_cell_width + width;
                                    break;
                                }
                            // The QR image file is embedded as base64 after an img64: marker; a
                            // missing file or a failed read leaves the item out.
                            case "qrcode":
                                {
                                    if (string.IsNullOrEmpty(qrcodePath))
                                    {
                                        break;
                                    }
                                    bool exists = File.Exists(qrcodePath);
                                    if (!exists)
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        FileStream fs = new FileStream(this.qrcodePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                                        using (fs)
                                        {
                                            byte[] bytes = new byte[fs.Length];
                                            fs.Read(bytes, 0, bytes.Length);
                                            topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", x, y, 0, 0, printSerieNo);
                                            bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">img64:{0}</DYNRXM>", Convert.ToBase64String(bytes), printSerieNo);
                                        }
                                    }
                                    catch { }
                                    break;
                                }
                            case "image":
                                {
                                    if (ctr.OptionParams.ContainsKey("image_dm"))
                                    {
                                        string dm = ctr.OptionParams["image_dm"].ToString();
                                        byte[] bytes = FPManage.GetFPMBImage(dm);
                                        if (bytes != null)
                                        {
                                            // For images the DYZT and DYZH attributes carry width
                                            // and height in millimetres instead of font name and
                                            // size.
                                            topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", x, y, width, height, printSerieNo);
                                            bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">img64:{0}</DYNRXM>", Convert.ToBase64String(bytes), printSerieNo);
                                        }
                                    }
                                    break;
                                }
                            default:
                                {
                                    // Other kinds print the datasource value stored under their
                                    // DataElement code, with the item's width.
                                    if (ctr.OptionParams.Contains("DataElement") && datasource.Contains(ctr.OptionParams["DataElement"].ToString()))
                                    {
                                        topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", x, y, ctr.OptionParams["font"].ToString(), ctr.OptionParams["font_size"].ToString(), printSerieNo, width);
                                        bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(datasource[ctr.OptionParams["DataElement"].ToString()].ToString()), printSerieNo);
                                    }
                                    break;
                                }
                        }
                        // Every descriptor not skipped by printflag takes a serial number, even
                        // when it wrote nothing, so gaps in XMXH are expected.
                        printSerieNo++;
                    }
                    // cellHeight is non-zero only when a header note was printed.
                    g_height = g_height + cellHeight;
                    // Row items are written with a placeholder Y of 0, because the row's top is
                    // known only after all its cells are measured.
                    StringBuilder rowSb = new StringBuilder();
                    IDictionaryEnumerator em = datasource.GetEnumerator();
                    while (em.MoveNext())
                    {
                        string key = em.Key.ToString();
                        object data = em.Value;
                        // The first List<Hashtable> in the datasource provides the rows.
                        if (data is List<Hashtable>)
                        {
                            float rowTop = 0;
                            float temp_height = 0;
                            List<ControlDiscrit> rowheader = FPControlsDiscs.FindAll(con => con.JType == "grid_cell");
                            if (rowheader == null || rowheader.Count == 0)
                            {
                                break;
                            }
                            // The table is as wide as the space taken by the printed header
                            // captions.
                            g_width = g_cell_width;
                            List<Hashtable> rows = (List<Hashtable>)data;
                            foreach (Hashtable row in rows)
                            {
                                float rowHeight = 0;
                                g_cell_width = 0;
                                foreach (ControlDiscrit rctr in rowheader)
                                {
                                    ControlDiscrit col = rctr;
                                    // Every grid cell needs width_mm; a cell with no value in the
                                    // row still advances the column position.
                                    cellWidth = float.Parse(col.OptionParams["width_mm"].ToString());
                                    if (!col.OptionParams.Contains("DataElement4CELL") || !row.Contains(col.OptionParams["DataElement4CELL"].ToString()))
                                    {
                                        g_cell_width += cellWidth;
                                        continue;
                                    }
                                    string align = "left";
                                    if (col.OptionParams.Contains("cell_align"))
                                    {
                                        align = col.OptionParams["cell_align"].ToString();
                                    }
                                    string colData = row[col.OptionParams["DataElement4CELL"].ToString()].ToString();
                                    //新增是否金额需添加单位的标示
                                    if (col.OptionParams.Contains("SFHB") && col.OptionParams["SFHB"].ToString().ToLower() == "true")
                                    {
                                        colData = currencyText + colData;
                                    }
                                    SizeF sf = gg.MeasureString(colData, new Font(col.OptionParams["font"].ToString(), float.Parse(col.OptionParams["font_size"].ToString())), new PointF(0, 0), StringFormat.GenericTypographic);
                                    // Estimated line count: text width divided by the usable width
                                    // (cell minus 1 mm), rounded to one decimal, then up: 25 mm of
                                    // text in an 11 mm cell gives 2.5, so 3 lines; 20.4 mm gives
                                    // 2.04, rounded to 2.0, so 2 lines.
                                    int rowNum = (int)Math.Ceiling(Math.Round(sf.Width / (cellWidth - 1), 1));//实际项展示行数
                                    float tHeight = rowNum * sf.Height;
                                    if (rowNum > 1)
                                    {
                                        tHeight -= 1;
                                    }
                                    if (tHeight > rowHeight)
                                    {
                                        rowHeight = tHeight;
                                    }
                                    // Y is left at 0 here and filled in once the row is complete.
                                    rowSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", g_x + g_cell_width + GetLeftOffset(sf.Width, cellWidth, align, 0.8f), 0, col.OptionParams["font"].ToString(), col.OptionParams["font_size"].ToString(), printSerieNo, cellWidth - 1.6f);
                                    bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(colData), printSerieNo);
                                    g_cell_width += cellWidth;
                                    printSerieNo++;
                                }
                                rowTop = g_y + g_height + temp_height;
                                // Replacing every Y="0" in the row's entries sets them all to the
                                // row top plus 1 mm; the buffer is then emptied for the next row.
                                topSb.Append(rowSb.Replace("Y=\"0\"", "Y=\"" + (rowTop + 1).ToString() + "\""));
                                rowSb.Remove(0, rowSb.Length);
                                if (hasFrameLineFlag)
                                {
                                    // A separator is drawn 1 mm above each row.
                                    sbLines.AppendFormat("{0},{1},{2},{3};", g_x, rowTop - 1, g_x + g_width, rowTop - 1);//sub-line
                                }
                                // Rows are spaced by their tallest cell plus 2 mm.
                                temp_height += rowHeight + 2;//加一行高度
                            }
                            #region 表格边框线段
                            // The frame: top and bottom rules, left and right edges, then one
                            // vertical line after each column except the last, whose edge is the
                            // right line.
                            if (hasFrameLineFlag)
                            {
                                rowTop = g_y + g_height + temp_height;
                                sbLines.AppendFormat("{0},{1},{2},{3};", g_x, g_y - 1, g_x + g_width, g_y - 1);//top-line
                                sbLines.AppendFormat("{0},{1},{2},{3};", g_x, rowTop, g_x + g_width, rowTop);//bottom-line
                                sbLines.AppendFormat("{0},{1},{2},{3};", g_x, g_y - 1, g_x, rowTop);//left-line
                                sbLines.AppendFormat("{0},{1},{2},{3};", g_x + g_width, g_y - 1, g_x + g_width, rowTop);//right-line
                                cellWidth = 0;
                                for (int p = 0; p < grid_cell_line.Count - 1; p++)
                                {
                                    cellWidth += grid_cell_line[p];
                                    sbLines.AppendFormat("{0},{1},{2},{3};", g_x + cellWidth, g_y - 1, g_x + cellWidth, rowTop);//cell-line
                                }
                            }
                            #endregion
                            break;
                        }
                    }
                    // All segments go out as a single item whose content is lines: followed by the
                    // list without its trailing semicolon; its format entry has zero position and
                    // size.
                    if (sbLines.Length > 0)
                    {
                        topSb.AppendFormat("<DYGSXM XMXH=\"{0}\" X=\"0\" Y=\"0\" WIDTH=\"0\" DYZT=\"\" DYZH=\"0\" ZHXH=\"1\"/>", printSerieNo);
                        bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">lines:{0}</DYNRXM>", sbLines.Remove(sbLines.Length - 1, 1), printSerieNo);
                    }
                    // Extra contents flagged IsPrint follow, each with a new serial number; their
                    // regions are used as given, without the copy offset.
                    foreach (ExtraContent content in extraContents)
                    {
                        if (!content.IsPrint)
                        {
                            continue;
                        }
                        printSerieNo += 1;
                        switch (content.ContentType)
                        {
                            case ExtraContent.Type.Text:
                                if (!string.IsNullOrWhiteSpace(content.Content) && content.Font != null && content.Region != null)
                                {
                                    // Text items get a fixed width of 100.
                                    topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" WIDTH=\"{5}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", content.Region.X, content.Region.Y, content.Font.FontFamily.Name, content.Font.Size, printSerieNo, 100);
                                    bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">{0}</DYNRXM>", Utility.XmlEncoding(content.Content), printSerieNo);
                                }
                                break;
                            case ExtraContent.Type.Image:
                                if (content.Image != null && content.Region != null)
                                {
                                    topSb.AppendFormat("<DYGSXM XMXH=\"{4}\" X=\"{0}\" Y=\"{1}\" DYZT=\"{2}\" DYZH=\"{3}\" ZHXH=\"1\"/>", content.Region.X, content.Region.Y, content.Region.Width, content.Region.Height, printSerieNo);
                                    bottomSb.AppendFormat("<DYNRXM XMXH=\"{1}\" ZHXH=\"1\">img64:{0}</DYNRXM>", Convert.ToBase64String(content.Image), printSerieNo);
                                }
                                break;
                        }
                    }
                }
                #endregion
            }
            topSb.Append("</DYGS>");
            bottomSb.Append("</DYNR>");
            info.Format = topSb.ToString();
            info.Content = bottomSb.ToString();
            return info;
        }

        /// <summary>
        /// 打印机的度量画布；运行库不提供时(Mono)用屏幕分辨率的位图画布
        /// </summary>
        private static Graphics CreateMeasurementGraphics(PrinterSettings printer)
        {
            try
            {
                return printer.CreateMeasurementGraphics();
            }
            catch (NotImplementedException)
            {
                return Graphics.FromImage(new Bitmap(1, 1));
            }
        }

        /// <summary>
        /// Offset from a cell's left edge for text of width strWidth in a cell of width. Left and
        /// unknown alignments return the margin; centre returns (width − strWidth)/2; right returns
        /// width − strWidth − margin. Text wider than the cell less both margins falls back to the
        /// margin. With width 20 and margin 0.8, 12 units of text centre at 4 and right-align at
        /// 7.2, while 19 units give 0.8. An empty align returns 0.
        /// </summary>
        private float GetLeftOffset(float strWidth, float width, string align, float correctedValue = 0f)
        {
            if (string.IsNullOrEmpty(align))
            {
                return 0;
            }
            switch (align.ToLower())
            {
                case "left":
                    return correctedValue;
                case "center":
                    {
                        if (strWidth > width - correctedValue * 2)
                        {
                            return correctedValue;
                        }
                        return (width - strWidth) / 2;
                    }
                case "right":
                    {
                        if (strWidth > width - correctedValue * 2)
                        {
                            return (correctedValue);
                        }
                        return (width - strWidth) - (correctedValue);
                    }
                default:
                    return correctedValue;

            }
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="size">缩放比例</param>
        public void Zoom(float size)
        {
            // Positions and sizes are recomputed from the template's millimetre options times
            // size, so repeated zooming does not pile up rounding.
            this.zoomSize = size;
            this.SuspendLayout();
            foreach (Control ctr in panel1.Controls)
            {
                // Controls are matched to descriptors by Name; header labels live inside the
                // header table, and the grid itself is handled separately below.
                ControlDiscrit discrit = FPControlsDiscs.Find(cd =>
                {
                    return ctr.Name == cd.ControlID;
                });
                if (discrit == null || discrit.JType == "grid")
                {
                    continue;
                }
                if (discrit.Width > 0)
                {
                    ctr.Width = GetLogicUnit(float.Parse(discrit.OptionParams["width_mm"].ToString()) * size, 0);
                }
                if (discrit.Height > 0)
                {
                    // Height is checked at 100 %: a box under 21 pixels gets 21 pixels times size,
                    // e.g. 4 mm at 96 DPI is 15 pixels, so at zoom 2 it becomes 42.
                    int len = GetLogicUnit(float.Parse(discrit.OptionParams["height_mm"].ToString()), 0);//测量原始高度逻辑单位值
                    if (len > 21)
                    {
                        ctr.Height = GetLogicUnit(float.Parse(discrit.OptionParams["height_mm"].ToString()) * size, 0);
                    }
                    else
                    {
                        ctr.Height = (int)(21 * size);//文本大小至少需21逻辑单位
                    }
                }

                ctr.Location = new Point(GetLogicUnit(float.Parse(discrit.OptionParams["X_mm"].ToString()) * size, 0), GetLogicUnit(float.Parse(discrit.OptionParams["Y_mm"].ToString()) * size, 0));
            }
            ControlDiscrit gridDiscrit = FPControlsDiscs.Find(con => con.JType == "grid");
            if (gridDiscrit != null)
            {
                if (gridDiscrit.Width > 0)
                {
                    this.gridheaderctl.Width = GetLogicUnit(float.Parse(gridDiscrit.OptionParams["width_mm"].ToString()) * size, 0);
                }
                this.gridheaderctl.Location = new Point(GetLogicUnit(float.Parse(gridDiscrit.OptionParams["X_mm"].ToString()) * size, 0), GetLogicUnit(float.Parse(gridDiscrit.OptionParams["Y_mm"].ToString()) * size, 0));

                // Header columns take their width from each cell's width_mm plus 2 pixels; IDs
                // without a descriptor are skipped without using a column slot.
                List<String> items = (List<string>)gridDiscrit.OptionParams["items"];
                int i = 0;
                foreach (String celltrlid in items)
                {
                    ControlDiscrit tempDiscrit = FPControlsDiscs.Find(cd =>
                    {
                        return celltrlid == cd.ControlID;
                    });
                    if (tempDiscrit == null)
                    {
                        continue;
                    }
                    this.gridheaderctl.ColumnStyles[i].Width = GetLogicUnit(float.Parse(tempDiscrit.OptionParams["width_mm"].ToString()) * size, 0) + 2;
                    i++;
                }
                // RedrawGrid copies the new header column styles, so body rows follow the zoom.
                RedrawGrid();
                if (this.operpan != null)
                {
                    this.operpan.Location = new Point(GetLogicUnit(float.Parse(gridDiscrit.OptionParams["X_mm"].ToString()) * size, 0) - this.operpan.Width + 1, GetLogicUnit(float.Parse(gridDiscrit.OptionParams["Y_mm"].ToString()) * size, 0));
                }
            }
            // The sheet is resized last, to the zoomed paper size.
            SetPaperSize();
            this.ResumeLayout();
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <returns>错误信息</returns>
        public Dictionary<Control, string> ValidateData()
        {
            // Without a validator, or when every rule passes, an empty dictionary means no errors;
            // otherwise the validator's own error map is returned.
            if (validator == null || validator.Valide())
            {
                return new Dictionary<Control, string>();
            }
            return validator.Errors;
        }

        /// <summary>
        /// 添加附加内容
        /// </summary>
        /// <param name="contents"></param>
        public void AddExtraContent(ExtraContent[] contents)
        {
            // Null adds nothing. New items are kept for later paints and printing, and drawn right
            // away at the current zoom and scroll offset.
            if (contents == null)
            {
                return;
            }
            extraContents.AddRange(contents);
            using (Graphics g = panel1.CreateGraphics())
            {
                DrawExtraContents(g, contents, true);
            }
        }
        #region internal properties

        /// <summary>
        /// 获取模版版本号
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// 返回票证模板类型的尺寸单位为毫米
        /// </summary>
        public SizeF PaperSize
        {
            // Millimetres, as read from X_MM and Y_MM.
            get { return this.paperSize; }
        }

        /// <summary>
        /// 币别文本（如人民币为：RMB）.
        /// </summary>
        public string CurrencyText
        {
            get { return this.currencyText; }
            // Affects rows created afterwards and printing; currency labels already shown keep
            // their text.
            set { this.currencyText = value; }
        }

        /// <summary>
        /// 获取或设置是否修改
        /// </summary>
        public bool Changed
        {
            get { return this.changed; }
            set { this.changed = value; }
        }

        /// <summary>
        /// 获取表格行数
        /// </summary>
        public int GridRows
        {
            // The template's row option, not the current number of body rows.
            get { return this.gridRows; }
        }

        /// <summary>
        /// 获取或设置二维码图片存放路径
        /// </summary>
        public string QRCodePath
        {
            get
            {
                return this.qrcodePath;
            }
            set
            {
                // An empty path or one to a missing file is ignored and the previous path kept.
                if (string.IsNullOrEmpty(value) || !File.Exists(value))
                {
                    return;
                }
                this.qrcodePath = value;
                // Only the first picture box tagged qrcode is updated.
                foreach (Control ctr in this.panel1.Controls)
                {
                    if (ctr is PictureBox && ctr.Tag != null && ctr.Tag.ToString() == "qrcode")
                    {
                        ((PictureBox)ctr).ImageLocation = this.qrcodePath;
                        break;
                    }
                }
            }
        }

        #endregion
        #region private functions

        /// <summary>
        /// 设置票证大小
        /// </summary>
        private void SetPaperSize()
        {
            // Paper millimetres times zoom become panel pixels: an A4 width of 210 mm at 96 DPI
            // and zoom 1 gives 793 pixels.
            float width = this.paperSize.Width * this.zoomSize;
            float height = this.paperSize.Height * this.zoomSize;
            this.panel1.Width = GetLogicUnit(width, 0);
            this.panel1.Height = GetLogicUnit(height, 0);
            // The control is 20 pixels taller than the sheet.
            this.Height = panel1.Height + 20;
            if (designMode)
            {
                // With a design surface, 190 pixels are added on the right for the tool column.
                if (idh != null)
                {
                    this.Width = panel1.Width + 190;
                    this.panel1.Location = new Point(5, 10);

                    int itemHeight = 0;
                    int itemRowHeight = 0;
                    // The tools stack from the bottom of the sheet: usedHeight is their combined
                    // height plus 30, and the sheet is stretched when it is shorter than that.
                    int usedHeight = 30;
                    if (btnGridSetting != null)
                    {
                        usedHeight += btnGridSetting.Height;
                    }
                    if (toolbox != null)
                    {
                        usedHeight += toolbox.Height;
                    }
                    if (propertyGrid != null)
                    {
                        usedHeight += propertyGrid.Height;
                    }
                    if (usedHeight > panel1.Height)
                    {
                        panel1.Height = usedHeight;
                    }

                    itemHeight = panel1.Height - usedHeight;
                    if (btnGridSetting != null)
                    {
                        btnGridSetting.Location = new Point(panel1.Width + 10, itemHeight);
                        itemRowHeight += btnGridSetting.Height;
                    }
                    if (toolbox != null)
                    {
                        toolbox.Location = new Point(panel1.Width + 10, itemHeight + itemRowHeight + 10);
                        itemRowHeight += toolbox.Height;
                    }
                    if (propertyGrid != null)
                    {
                        propertyGrid.Location = new Point(panel1.Width + 10, itemHeight + itemRowHeight + 15);
                    }
                    // On small primary screens the control is capped in size and made scrollable.
                    Screen szPri = Screen.PrimaryScreen;
                    if (szPri.Bounds.Width <= 1024 && this.Width > 1024)
                    {
                        this.Width = 1000;
                        this.AutoScroll = true;
                    }
                    if (szPri.Bounds.Height <= 768)
                    {
                        this.Height = 630;
                        this.AutoScroll = true;
                    }
                }
                else
                {
                    if (this.gridheaderctl == null)
                    {
                        this.Width = panel1.Width + 10;
                        this.panel1.Location = new Point(5, 10);
                    }
                    else
                    {
                        // The extra 100 pixels leave room beside the sheet when a grid exists.
                        this.Width = panel1.Width + 100;
                        this.panel1.Location = new Point(5, 10);
                    }
                }
            }
            else
            {
                // At runtime the control is just 10 pixels wider than the sheet.
                this.Width = panel1.Width + 10;
                this.panel1.Location = new Point(5, 10);
            }
        }//--setpapersize

        /// <summary>
        /// 加载微软自定义dll
        /// </summary>
        private void Ltype()
        {
            // Searches again on each load until both assemblies are found; matching is by a
            // substring of the full name, so the DevExpress editors assembly must already be
            // loaded for CreateControl to use it.
            if (WinformAsem == null || devctrolasem == null)
            {
                Assembly[] asems = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly asem in asems)
                {
                    if (asem.FullName.IndexOf("System.Windows.Forms,") != -1)
                    {
                        WinformAsem = asem;
                    }
                    if (asem.FullName.IndexOf("DevExpress.XtraEditors.v6.2") != -1)
                    {
                        devctrolasem = asem;
                    }
                }
            }
        }

        /// <summary>
        /// 根据位置比较
        /// </summary>
        /// <param name="ctr1"></param>
        /// <param name="ctr2"></param>
        /// <returns></returns>
        private int ControlLocationComparison(Control ctr1, Control ctr2)
        {
            // Reading order with a 20-pixel line tolerance: controls whose tops differ by more
            // than 20 pixels sort top to bottom, otherwise left to right. (100,50) and (10,60)
            // differ by 10, so (10,60) comes first; (10,80) against (100,50) differs by 30 and
            // sorts after it.
            int x1 = ctr1.Location.X;
            int y1 = ctr1.Location.Y;
            int x2 = ctr2.Location.X;
            int y2 = ctr2.Location.Y;
            if (y1 == y2)
            {
                if (x1 < x2)
                {
                    return -1;
                }
                else if (x1 > x2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (Math.Abs(y1 - y2) > 20 && y1 < y2)
            {
                return -1;
            }
            else if (Math.Abs(y1 - y2) > 20 && y1 > y2)
            {
                return 1;
            }
            else
            {
                if (x1 < x2)
                {
                    return -1;
                }
                else if (x1 > x2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }//--controllocationcomparison

        /// <summary>
        /// 物理距离转换成逻辑距离
        /// </summary>
        /// <param name="phisunit_mm">物理距离mm</param>
        /// <param name="direct">0 width/x 1 height/y</param>
        /// <returns></returns>
        private int GetLogicUnit(float phisunit_mm, int direct)
        {
            // pixels = DPI / 25.4 × millimetres, truncated: 10 mm at 96 DPI is 37.8, so 37. A
            // direction of 0 uses the horizontal DPI, any other value the vertical one.
            if (direct == 0)
                return (int)Math.Truncate(globalGPI.DpiX / 25.4f * phisunit_mm);
            else
                return (int)Math.Truncate(globalGPI.DpiY / 25.4f * phisunit_mm);
        }

        /// <summary>
        /// 加载票证模版定义的数据元
        /// </summary>
        private void LoadFBMBDE()
        {
            // New views are taken on every load; their RowFilter is reassigned for each lookup
            // afterwards.
            this.fpmbDE = FPManage.GetFPMBDE().DefaultView;
            this.fpmbDE4CELL = FPManage.GetFPMBDE4Cell().DefaultView;
        }

        /// <summary>
        /// 加载下拉框值列表
        /// </summary>
        /// <param name="initialData">初始化数据键值对</param>
        /// <param name="combo">下拉框</param>
        private void LoadComboItems(Hashtable initialData, ComboBoxEdit combo, string tag)
        {
            // The list is cleared first; a null value leaves it empty, a List<string> adds each
            // string, and any other value is added as a single item.
            combo.Properties.Items.Clear();
            if (null == initialData[tag])
            { }
            else if (initialData[tag] is List<string>)
            {
                List<string> temp = (List<string>)initialData[tag];
                foreach (string item in temp)
                {
                    combo.Properties.Items.Add(item);
                }
            }
            else
            {
                combo.Properties.Items.Add(initialData[tag]);
            }
        }//--loadcomboitems

        private Control CreateControl(string typeName, string style)
        {
            // Type names from the tags table are resolved in the WinForms assembly first, then in
            // the DevExpress one; the type needs a public parameterless constructor.
            Type type = WinformAsem.GetType(typeName);
            if (type == null)
            {
                type = devctrolasem.GetType(typeName);
            }

            Control control = (Control)Activator.CreateInstance(type);
            // The DateEdit branch comes before TextEdit because a DateEdit is also a TextEdit and
            // only the first matching branch runs.
            if (control is DateEdit)
            {
                DateEdit date = (DateEdit)control;
                date.Properties.DisplayFormat.FormatType = FormatType.DateTime;
                date.Properties.EditFormat.FormatType = FormatType.DateTime;
                // style is the descriptor's JType: "input-dt" edits date and time, anything else,
                // including grid cells whose JType is grid_cell, edits the date only.
                if (style == "input-dt")
                {
                    date.Properties.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                    date.Properties.EditFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                    date.Properties.EditMask = "yyyy-MM-dd HH:mm:ss";
                }
                else
                {
                    date.Properties.DisplayFormat.FormatString = "yyyy-MM-dd";
                    date.Properties.EditFormat.FormatString = "yyyy-MM-dd";
                    date.Properties.EditMask = "yyyy-MM-dd";
                }
                // Turning AutoHeight off keeps the height later assigned from the template.
                date.Properties.AutoHeight = false;
            }
            else if (control is TextBox)
            {
                TextBox txt = (TextBox)control;
                txt.Multiline = true;
            }
            else if (control is TextEdit)
            {
                TextEdit txt = (TextEdit)control;
                txt.Properties.AutoHeight = false;
            }
            else if (control is ComboBoxEdit)
            {
                ComboBoxEdit combo = (ComboBoxEdit)control;
                combo.Properties.AutoHeight = false;
            }
            else if (control is PictureBox)
            {
                PictureBox p = (PictureBox)control;
                // AutoSize makes the picture box take the size of its image.
                p.SizeMode = PictureBoxSizeMode.AutoSize;
                control.Text = string.Empty;
            }
            return control;
        }

        private void AddFormulaEvent(Control parent)
        {
            string tag;
            // For each tagged header input, every formula that has a DataElement target and
            // mentions the input's tag adds a target-to-formula entry and a TextChanged handler,
            // so editing that input recomputes those targets.
            foreach (Control ctr1 in parent.Controls)
            {
                if (ctr1.Tag == null)
                {
                    continue;
                }
                tag = ctr1.Tag.ToString().Trim().ToLower();
                if (tag.Length == 0)
                {
                    continue;
                }
                if (ctr1 is TextBox || ctr1 is TextEdit || ctr1 is DateEdit || ctr1 is ComboBoxEdit)
                {
                    Dictionary<string, string> temp = new Dictionary<string, string>();
                    foreach (ControlDiscrit cd in FPControlsDiscs)
                    {
                        if (!cd.OptionParams.Contains("formula") || cd.OptionParams["formula"].ToString() == string.Empty
                            || !cd.OptionParams.Contains("DataElement") || cd.OptionParams["DataElement"].ToString() == string.Empty)
                        {
                            continue;
                        }
                        String formula = ((String)cd.OptionParams["formula"]).Trim().ToLower();
                        String de = ((String)cd.OptionParams["DataElement"]).Trim().ToLower();
                        if (TagInFormula(tag, formula))
                        {
                            temp.Add(de, formula);
                            ctr1.TextChanged += new EventHandler(FP_TextChanged);
                        }
                    }
                    // Each input's tag is added once, so header input tags must be unique without
                    // regard to case or Add throws; inputs that feed no formula still get an empty
                    // entry.
                    dicFormula.Add(tag, temp);
                }
            }
        }

        //--表体单头逻辑——始
        //表体注入计算逻辑
        private void AddCellFormulaEvent(List<Control> ctrs, int rowIndex)
        {
            // Nothing is registered for an empty row.
            if (ctrs == null || ctrs.Count == 0)
            {
                return;
            }
            Dictionary<string, Dictionary<string, string>> tempFormula = new Dictionary<string, Dictionary<string, string>>();
            string tag;

            foreach (Control ctr1 in ctrs)
            {
                if (ctr1.Tag == null)
                {
                    continue;
                }
                tag = ctr1.Tag.ToString().Trim().ToLower();
                if (tag.Length == 0)
                {
                    continue;
                }
                if (ctr1 is TextBox || ctr1 is TextEdit || ctr1 is DateEdit || ctr1 is ComboBoxEdit)
                {
                    Dictionary<string, string> temp = new Dictionary<string, string>();
                    // Formulas with either a header DataElement or a grid DataElement4CELL target
                    // are considered, so a row cell can drive both other cells of its row and
                    // header totals.
                    foreach (ControlDiscrit cd in FPControlsDiscs)
                    {
                        if (!cd.OptionParams.Contains("formula") || String.IsNullOrEmpty(cd.OptionParams["formula"].ToString()))
                        {
                            continue;
                        }
                        string de = String.Empty;
                        if (cd.OptionParams.ContainsKey("DataElement") && cd.OptionParams["DataElement"].ToString().Trim().Length > 0)
                        {
                            de = cd.OptionParams["DataElement"].ToString().Trim().ToLower();
                        }
                        else if (cd.OptionParams.ContainsKey("DataElement4CELL") && cd.OptionParams["DataElement4CELL"].ToString().Trim().Length > 0)
                        {
                            de = cd.OptionParams["DataElement4CELL"].ToString().Trim().ToLower();
                        }
                        if (de.Length == 0)
                        {
                            continue;
                        }
                        String formula = ((String)cd.OptionParams["formula"]).Trim().ToLower();

                        if (TagInFormula(tag, formula))
                        {
                            temp.Add(de, formula);
                            ctr1.TextChanged += new EventHandler(FPRowCell_TextChanged);
                        }
                    }
                    tempFormula.Add(tag, temp);
                }
            }
            // The map is stored under the row index, which must not be present yet.
            dicGridFormula.Add(rowIndex, tempFormula);
        }//--addcellformulaevent

        private void ReCalc()
        {
            Control ctr;
            // Runs the formulas fed by every header input, then by every body input including
            // those inside currency panels, so all formula targets are recomputed from the current
            // values.
            foreach (object obj in panel1.Controls)
            {
                ctr = (Control)obj;
                if (ctr is TextBox || ctr is TextEdit || ctr is ComboBoxEdit || ctr is DateEdit)
                {
                    FPTextChanged(ctr);
                }
            }
            if (contenttabctrl != null)
            {
                foreach (object obj in contenttabctrl.Controls)
                {
                    ctr = (Control)obj;
                    if (ctr is TextBox || ctr is TextEdit || ctr is ComboBoxEdit || ctr is DateEdit)
                    {
                        FPRowCellTextChanged(ctr);
                    }

                    if (ctr is Panel)
                    {
                        foreach (Control p in ((Panel)ctr).Controls)
                        {
                            if (p is TextBox || p is TextEdit || p is ComboBoxEdit || p is DateEdit)
                            {
                                FPRowCellTextChanged(p);
                            }
                        }
                    }
                }
            }
        }

        //--表体单头逻辑——终
        private void FPTextChanged(Control ctr)
        {
            if (ctr == null || ctr is Label)
            {
                return;
            }
            if (ctr.Tag == null)
            {
                return;
            }
            // Tags are compared trimmed and lowercase, matching how dicFormula was keyed.
            string tag = ctr.Tag.ToString().Trim().ToLower();
            if (tag.Length == 0)
            {
                return;
            }
            if (!dicFormula.ContainsKey(tag))
            {
                return;
            }
            Control ctrltemp;
            Dictionary<string, string> formulaData = dicFormula[tag];
            // Any exception ends the processing of the remaining targets for this input without
            // being reported.
            try
            {
                object objResult;
                // For each target fed by this input: strip a NumUpper wrapper, replace names with
                // current numbers, wrap in the try script and evaluate. Formula a*b with a = 2 and
                // b = 3.5 becomes 2*3.5 and yields 7.
                foreach (KeyValuePair<string, string> kp in formulaData)
                {
                    ctrltemp = FindPMControl(kp.Key);
                    if (ctrltemp == null)
                    {
                        continue;
                    }

                    // The script returns at top level, outside any function, and is parsed with
                    // Tolerant set; its completion value is the result.
                    objResult = jintEngine.Execute(FormatJS(ParseFormula(RemoveNumUpper(kp.Value))), new Jint.Parser.ParserOptions { Tolerant = true }).GetCompletionValue().ToObject();
                    if (objResult == null)
                    {
                        continue;
                    }
                    string strResult = objResult.ToString();
                    // The markers FormatJS produces for division by zero and for script errors
                    // leave the target unchanged.
                    if (strResult == "infinity" || strResult == "error")
                    {
                        continue;
                    }
                    // When the formula was wrapped in NumUpper, the number is converted by
                    // DecimalToUpper.
                    if (HasNumUpper(kp.Value))
                    {
                        strResult = MakeNumUpper(strResult);
                    }

                    // Writing fires the target's own TextChanged, so dependent formulas run in
                    // turn; comparing first stops the chain once a value no longer changes.
                    if (ctrltemp.Text != strResult)
                    {
                        ctrltemp.Text = strResult;
                    }
                }
            }
            catch
            { }

        }//--fptextchanged

        private void FPRowCellTextChanged(Control ctr)
        {
            if (ctr == null || ctr is Label)
            {
                return;
            }
            int rowindex = -1;
            // The row comes from the body table position of the input, or of its currency panel; a
            // control outside the table gives -1 and is ignored. The body table must exist.
            if (ctr.Parent != null && ctr.Parent.GetType() == typeof(Panel))
            {
                rowindex = (int)contenttabctrl.GetRow(ctr.Parent);
            }
            else
            {
                rowindex = (int)contenttabctrl.GetRow(ctr);
            }
            if (rowindex == -1)
            {
                return;
            }
            if (ctr.Tag == null)
            {
                return;
            }
            string tag = ctr.Tag.ToString().Trim().ToLower();
            if (tag.Length == 0)
            {
                return;
            }
            // Only rows whose formulas were wired and whose controls are known are evaluated.
            if (!dicGridFormula.ContainsKey(rowindex) || !dicGridFormula[rowindex].ContainsKey(tag) || !dicGridRowControls.ContainsKey(rowindex))
            {
                return;
            }
            Control ctrltemp;
            Dictionary<string, string> formulaData = dicGridFormula[rowindex][tag];
            try
            {
                object objResult;
                foreach (KeyValuePair<string, string> kp in formulaData)
                {
                    // Targets are looked up in the row first, then in the header.
                    ctrltemp = FindGridRowControl(dicGridRowControls[rowindex], kp.Key);
                    if (ctrltemp == null)
                    {
                        continue;
                    }
                    // Names resolve to this row's values first and header values second; sum and
                    // avg cover every row.
                    objResult = jintEngine.Execute(FormatJS(ParseGridCellFormula(dicGridRowControls[rowindex], RemoveNumUpper(kp.Value))), new Jint.Parser.ParserOptions { Tolerant = true }).GetCompletionValue().ToObject();
                    if (objResult == null)
                    {
                        continue;
                    }
                    string strResult = objResult.ToString();
                    if (strResult == "infinity" || strResult == "error")
                    {
                        continue;
                    }
                    if (HasNumUpper(kp.Value))
                    {
                        strResult = MakeNumUpper(strResult);
                    }
                    if (ctrltemp.Text != strResult)
                    {
                        ctrltemp.Text = strResult;
                    }
                }
            }
            catch
            { }
        }//--fprowcelltextchanged

        private string MakeNumUpper(string num)
        {
            // A result that is not a decimal gives null.
            decimal n;
            if (decimal.TryParse(num, out n))
            {
                return DecimalToUpper.ToUpper(n);
            }
            return null;
        }

        private string RemoveNumUpper(string formula)
        {
            int idxstart = 0;
            // The wrapper is removed only when the formula starts with NumUpper( and its last ) is
            // the final character: NumUpper(a+b) gives a+b, while NumUpper(a)+b is returned
            // unchanged.
            int idxend = formula.LastIndexOf(")");
            if (formula.StartsWith(FUNC_NUM_UPPER + "(", StringComparison.OrdinalIgnoreCase) && idxend == formula.Length - 1)
            {
                idxstart = formula.IndexOf("(");
                return formula.Substring(idxstart + 1, idxend - idxstart - 1);
            }
            return formula;
        }

        private bool HasNumUpper(string formula)
        {
            // Same test as RemoveNumUpper, so both agree on which formulas get the conversion.
            int idxend = formula.LastIndexOf(")");
            if (formula.StartsWith(FUNC_NUM_UPPER + "(", StringComparison.OrdinalIgnoreCase) && idxend == formula.Length - 1)
            {
                return true;
            }
            return false;
        }

        private void FP_TextChanged(object sender, EventArgs e)
        {
            Control ctr = sender as Control;
            if (ctr == null || ctr.Tag == null)
            {
                return;
            }
            FPTextChanged(ctr);
        }

        /// <summary>
        /// 表体计算空间触发事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FPRowCell_TextChanged(object sender, EventArgs e)
        {
            Control ctr = sender as Control;
            if (ctr == null || ctr.Tag == null)
            {
                return;
            }
            FPRowCellTextChanged(ctr);
        }//--fprowcelltextchanged

        /// <summary>
        /// 查找单头中指定数据元的输入控件
        /// </summary>
        /// <param name="de">数据元代码（小写）</param>
        /// <returns></returns>
        private Control FindPMControl(string de)
        {
            string tag;
            // Searches header inputs only, comparing trimmed lowercase tags with de, which callers
            // pass in lowercase; the first match wins and no match gives null.
            foreach (Control ctr in panel1.Controls)
            {
                if (ctr.Tag == null)
                {
                    continue;
                }
                tag = ctr.Tag.ToString().Trim().ToLower();
                if (tag.Length == 0)
                {
                    continue;
                }
                if (ctr is TextBox || ctr is TextEdit || ctr is DateEdit || ctr is ComboBoxEdit)
                {
                    if (tag == de)
                    {
                        return ctr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 查找表体行中指定数据元的输入控件，行中没有时查找单头
        /// </summary>
        /// <param name="ctrs">行控件</param>
        /// <param name="de">数据元代码（小写）</param>
        /// <returns></returns>
        private Control FindGridRowControl(List<Control> ctrs, string de)
        {
            string tag;
            // A name not found among the row's inputs falls back to the header, which lets row
            // formulas use header values.
            foreach (Control ctr in ctrs)
            {
                if (ctr.Tag == null)
                {
                    continue;
                }
                tag = ctr.Tag.ToString().Trim().ToLower();
                if (tag.Length == 0)
                {
                    continue;
                }
                if (ctr is TextBox || ctr is TextEdit || ctr is DateEdit || ctr is ComboBoxEdit)
                {
                    if (tag == de)
                    {
                        return ctr;
                    }
                }
            }
            return FindPMControl(de);
        }

        /// <summary>
        /// 判断数据元是否参与公式计算
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="formula"></param>
        /// <returns></returns>
        private bool TagInFormula(string tag, string formula)
        {
            if (string.IsNullOrEmpty(tag) || string.IsNullOrEmpty(formula))
            {
                return false;
            }
            // A NumUpper wrapper is removed first so the names inside it are found.
            formula = RemoveNumUpper(formula);
            // Splitting on the four operators leaves parentheses and spaces inside tokens: (a+b)*2
            // gives "(a", "b)" and "2".
            string[] items = formula.Split(new string[] { "+", "-", "*", "/" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in items)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                // sum(x) and avg(x) tokens match on their argument x; a token missing its closing
                // parenthesis is ignored.
                if (item.Trim().StartsWith("sum(") || item.Trim().StartsWith("avg("))
                {
                    int idxstart = item.IndexOf("(");
                    int idxend = item.IndexOf(")");
                    if (idxend < idxstart)
                    {
                        continue;
                    }
                    if (tag == item.Substring(idxstart + 1, idxend - idxstart - 1).Trim().ToLower())
                    {
                        return true;
                    }
                }
                else if (item.Trim().Replace("(", string.Empty).Replace(")", string.Empty) == tag)
                {
                    // Other tokens match once their parentheses are removed and spaces trimmed.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将单头公式中的数据元替换为控件值
        /// </summary>
        /// <param name="formula"></param>
        /// <returns></returns>
        private string ParseFormula(string formula)
        {
            StringBuilder sb = new StringBuilder(formula);
            // Names already handled are remembered so each is processed once across the whole
            // formula.
            List<string> parsedItems = new List<string>();
            string[] items = formula.Split(new string[] { "+", "-", "*", "/" }, StringSplitOptions.RemoveEmptyEntries);
            decimal num;
            foreach (string item in items)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                string de = item.Trim().ToLower();
                if (de.Length == 0)
                {
                    continue;
                }
                if (de.StartsWith("sum(") || de.StartsWith("avg("))
                {
                    if (parsedItems.Contains(de))
                    {
                        continue;
                    }
                    // Aggregates are expanded in place by ParseGridAggregation.
                    ParseGridAggregation(de, sb);
                }
                else
                {
                    de = de.Replace("(", string.Empty).Replace(")", string.Empty);
                    // Literal numbers are left alone.
                    if (parsedItems.Contains(de) || decimal.TryParse(de, out num))
                    {
                        continue;
                    }
                    // Names without a header input stay in the text; the script then fails on them
                    // and FormatJS turns the failure into the error marker.
                    Control ctr = FindPMControl(de);
                    if (ctr == null)
                    {
                        continue;
                    }
                    string value = ctr.Text;
                    // Blank or non-numeric input counts as 0.
                    if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
                    {
                        value = "0";
                    }
                    else
                    {
                        value = value.Trim();
                        if (!decimal.TryParse(value, out num))
                        {
                            value = "0";
                        }
                    }
                    // The name is replaced only where bounded by an operator, whitespace, a
                    // parenthesis or the ends of the text, so replacing a leaves ab intact: (a+ab)
                    // with a = 1 and ab = 2 becomes (1+2).
                    Regex regex = new Regex("(?<=[\\+\\-\\*/\\s\\(]|^)" + de + "(?=[\\+\\-\\*/\\s\\)]|$)");
                    string replaced = regex.Replace(sb.ToString(), value);
                    sb.Clear();
                    sb.Append(replaced);
                }
                parsedItems.Add(de);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将表体行公式中的数据元替换为控件值
        /// </summary>
        /// <param name="ctrs">行控件</param>
        /// <param name="formula"></param>
        /// <returns></returns>
        private string ParseGridCellFormula(List<Control> ctrs, string formula)
        {
            // Same substitution as ParseFormula, except that names resolve through
            // FindGridRowControl, so a row's own cells take precedence over header inputs.
            StringBuilder sb = new StringBuilder(formula);
            List<string> parsedItems = new List<string>();
            string[] items = formula.Split(new string[] { "+", "-", "*", "/" }, StringSplitOptions.RemoveEmptyEntries);
            decimal num;
            foreach (string item in items)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                string de = item.Trim().ToLower();
                if (de.Length == 0)
                {
                    continue;
                }
                if (de.StartsWith("sum(") || de.StartsWith("avg("))
                {
                    if (parsedItems.Contains(de))
                    {
                        continue;
                    }
                    ParseGridAggregation(de, sb);
                }
                else
                {
                    de = de.Replace("(", string.Empty).Replace(")", string.Empty);
                    if (parsedItems.Contains(de) || decimal.TryParse(de, out num))
                    {
                        continue;
                    }
                    Control cell = FindGridRowControl(ctrs, de);
                    if (cell == null)
                    {
                        continue;
                    }
                    string cellValue = cell.Text;
                    if (string.IsNullOrEmpty(cellValue) || cellValue.Trim().Length == 0)
                    {
                        cellValue = "0";
                    }
                    else
                    {
                        cellValue = cellValue.Trim();
                        if (!decimal.TryParse(cellValue, out num))
                        {
                            cellValue = "0";
                        }
                    }
                    Regex regex = new Regex("(?<=[\\+\\-\\*/\\s\\(]|^)" + de + "(?=[\\+\\-\\*/\\s\\)]|$)");
                    string replaced = regex.Replace(sb.ToString(), cellValue);
                    sb.Clear();
                    sb.Append(replaced);
                }
                parsedItems.Add(de);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将sum/avg表体汇总表达式替换为各行数值的算式
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="sb"></param>
        private void ParseGridAggregation(string expression, StringBuilder sb)
        {
            // Without a body table the aggregate stays in the text as written.
            if (contenttabctrl == null)
            {
                return;
            }
            int idxstart = expression.IndexOf("(");
            int idxend = expression.IndexOf(")");
            // Rejects expressions too short to be sum(x) or avg(x): in sum() the ) is at index 4,
            // so it is left as it is.
            if (idxstart < 3 || idxend < 5)
            {
                return;
            }
            string func = expression.Substring(0, idxstart).ToLower();
            string de = expression.Substring(idxstart + 1, idxend - idxstart - 1).Trim().ToLower();
            List<Control> cells = new List<Control>();
            // Collects, across all body rows, every input whose tag equals the argument, taking
            // inputs out of their currency panels as their first non-label child.
            foreach (object obj in contenttabctrl.Controls)
            {
                Control cell = (Control)obj;
                Control input = cell;
                //处理是否含币别标签的情况
                if (input is Panel)
                {
                    foreach (Control p in ((Panel)cell).Controls)
                    {
                        if (p is Label)
                        {
                            continue;
                        }
                        input = p;
                        break;
                    }
                }
                if (input.Tag == null)
                {
                    continue;
                }
                string tag = input.Tag.ToString().Trim().ToLower();
                if (tag.Length == 0)
                {
                    continue;
                }
                if ((input is TextBox || input is TextEdit || input is DateEdit || input is ComboBoxEdit) && tag == de)
                {
                    cells.Add(input);
                }
            }

            decimal num;
            string value;
            // Builds parenthesised arithmetic: rows holding 3 and 4.5 give (3+4.5+0) for sum and
            // ((3+4.5+0)/2.00) for avg, and no matching inputs give (0). Blank or non-numeric
            // cells count as 0.
            StringBuilder express = new StringBuilder();
            express.Append("(");
            if (cells.Count == 0)
            {
                express.Append(0);
            }
            else
            {
                switch (func)
                {
                    case "sum":
                        foreach (Control c in cells)
                        {
                            value = c.Text;
                            if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
                            {
                                value = "0";
                            }
                            else
                            {
                                value = value.Trim();
                                if (!decimal.TryParse(value, out num))
                                {
                                    value = "0";
                                }
                            }
                            express.Append(value);
                            express.Append("+");
                        }
                        // The trailing 0 closes the chain of plus signs.
                        express.Append(0);
                        break;
                    case "avg":
                        express.Append("(");
                        foreach (Control c in cells)
                        {
                            value = c.Text;
                            if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
                            {
                                value = "0";
                            }
                            else
                            {
                                value = value.Trim();
                                if (!decimal.TryParse(value, out num))
                                {
                                    value = "0";
                                }
                            }
                            express.Append(value);
                            express.Append("+");
                        }
                        express.Append(0);
                        express.Append(")/");
                        express.Append(cells.Count);
                        express.Append(".00");
                        break;
                }
            }
            express.Append(")");
            // The aggregate text is escaped for the pattern and must be bounded by operators,
            // whitespace or the ends of the text; every such occurrence is replaced.
            Regex regex = new Regex("(?<=[\\+\\-\\*/\\s]|^)" + expression.Replace("(", "\\(").Replace(")", "\\)") + "(?=[\\+\\-\\*/\\s]|$)");
            string replaced = regex.Replace(sb.ToString(), express.ToString());
            sb.Clear();
            sb.Append(replaced);
        }

        /// <summary>
        /// 包装成可执行的脚本
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private string FormatJS(string expression)
        {
            // The expression is assigned to _x inside try: division by zero yields Infinity and
            // reports 'infinity', any script exception such as an unknown name reports 'error',
            // and otherwise _x is the completion value. 1/0 gives 'infinity'.
            return "try{var _x=" + expression + ";if(_x==Infinity || _x==-Infinity) {return 'infinity';}return _x;}catch(e){return 'error';}";
        }

        /// <summary>
        /// 表体添加空白行
        /// </summary>
        private void AddGirdBankRow()
        {
            List<Control> rowCells = new List<Control>();
            List<Control> rowInputs = new List<Control>();
            // One input per header column, in column order; the header label's Tag, set from
            // DataElement4CELL, names the column.
            for (int i = 0; i < gridheaderctl.ColumnCount; i++)
            {
                string deCell = gridheaderctl.Controls[i].Tag.ToString();
                // A column whose data element has no descriptor produces no cell.
                ControlDiscrit discrit = FPControlsDiscs.Find(cd =>
                {
                    return cd.OptionParams["DataElement4CELL"] != null && cd.OptionParams["DataElement4CELL"].ToString() == deCell;
                });
                if (discrit == null)
                {
                    continue;
                }
                // Passing the cell's JType makes date cells date-only.
                Control ctrl = CreateControl(discrit.OptionParams["cellinput-type"].ToString(), discrit.JType);
                ctrl.Tag = deCell;
                // Initial values come from gridInitialData: a list fills a combo, anything else
                // becomes the text.
                if (ctrl.Tag != null && gridInitialData.Contains(ctrl.Tag))
                {
                    if (ctrl is ComboBoxEdit)
                    {
                        LoadComboItems(gridInitialData, (ComboBoxEdit)ctrl, ctrl.Tag.ToString());
                    }
                    else
                    {
                        ctrl.Text = gridInitialData[ctrl.Tag].ToString();
                    }
                }
                // Combo and date editors are TextEdit subclasses, so they also enter this branch,
                // which is why their error icons get a different padding below.
                if (ctrl is TextBox || ctrl is TextEdit)
                {
                    string message = string.Empty;
                    List<IValidator> validators = new List<IValidator>();
                    int maxLength;
                    // Length limits and required rules apply only at runtime; a read-only cell is
                    // disabled.
                    if (!designMode && discrit.OptionParams["Maxlength"] != null && int.TryParse(discrit.OptionParams["Maxlength"].ToString(), out maxLength) && maxLength > 0)
                    {
                        if (ctrl is TextBox)
                        {
                            ((TextBox)ctrl).MaxLength = maxLength;
                        }
                        else if (ctrl is TextEdit)
                        {
                            ((TextEdit)ctrl).Properties.MaxLength = maxLength;
                        }
                        if (discrit.OptionParams["_Caption"] != null)
                        {
                            message = discrit.OptionParams["_Caption"].ToString() + "最多只能输入" + maxLength + "个字符";
                        }
                        validators.Add(new LengthLimitFieldValidator(maxLength, message));
                    }
                    object readOnly = discrit.OptionParams["readOnly"];
                    if (!designMode && readOnly != null && readOnly.ToString().ToLower() == "true")
                    {
                        ctrl.Enabled = false;
                    }
                    object required = discrit.OptionParams["required"];
                    if (required != null && required.ToString().ToLower() == "true")
                    {
                        // Required cells are tinted even in design mode.
                        ctrl.BackColor = Color.FromArgb(230, 255, 255);
                        if (!designMode)
                        {
                            message = "请输入";
                            if (discrit.OptionParams["_Caption"] != null)
                            {
                                message += discrit.OptionParams["_Caption"].ToString();
                            }
                            validators.Add(new RequiredFieldValidator(message));
                        }
                    }
                    if (validators.Count > 0)
                    {
                        // The error icon is pulled inside the editor, further for editors that
                        // have a drop-down button.
                        if (ctrl is ComboBoxEdit || ctrl is DateEdit)
                        {
                            errProvider.SetIconPadding(ctrl, -30);
                        }
                        else
                        {
                            errProvider.SetIconPadding(ctrl, -20);
                        }
                        validator.SetControlValitors(ctrl, validators.ToArray());
                    }
                }
                //金额需显示币别标签
                if (discrit.OptionParams.ContainsKey("SFHB") && discrit.OptionParams["SFHB"].ToString().ToLower() == "true")
                {
                    // SFHB cells are wrapped in a panel: the currency label docks left and the
                    // input fills the rest, so the panel is what sits in the table.
                    Panel cellPanel = new Panel();
                    cellPanel.Margin = new Padding(0, 2, 1, 0);
                    cellPanel.Dock = DockStyle.Fill;
                    Label currencyLabel = new Label();
                    currencyLabel.Tag = "__HB";
                    currencyLabel.Text = currencyText;
                    currencyLabel.AutoSize = true;
                    currencyLabel.Padding = new Padding(0, 5, 0, 0);
                    currencyLabel.Dock = DockStyle.Left;
                    ctrl.Dock = DockStyle.Fill;
                    cellPanel.Controls.Add(ctrl);
                    cellPanel.Controls.Add(currencyLabel);
                    rowCells.Add(cellPanel);
                }
                else
                {
                    ctrl.Anchor = AnchorStyles.None;
                    ctrl.Dock = DockStyle.Fill;
                    rowCells.Add(ctrl);
                }
                // rowInputs holds the input itself, never the panel, so formulas and LoadFpD
                // address inputs directly.
                rowInputs.Add(ctrl);
            }
            // The new key is one more than the last: keys 0, 1, 2 give 3, and an empty grid gives
            // 0.
            int rowIndex = 0;
            if (contents.Keys.Count > 0)
            {
                rowIndex = contents.Keys[contents.Keys.Count - 1] + 1;
            }
            contents.Add(rowIndex, rowCells.ToArray());
            // The row's formula handlers are registered under the same key used by contents and
            // dicGridRowControls.
            if (loadFormula)
            {
                AddCellFormulaEvent(rowInputs, rowIndex);
            }
            dicGridRowControls.Add(rowIndex, rowInputs);
            if (RowAdded != null)
            {
                RowAdded(contenttabctrl, new RowAddedEventArgs(rowInputs.ToArray()));
            }
        }//--addgirdbankrow

        /// <summary>
        /// 根据模版节点初始化控件描述
        /// </summary>
        /// <param name="controlDiscrit"></param>
        /// <param name="controlproperties"></param>
        private void InitFPControlDiscs(ControlDiscrit controlDiscrit, XmlNode controlproperties)
        {
            string clazz = string.Empty;
            // Known option names are matched without regard to case, but every option is stored
            // under its original element name, so lookups such as X_mm depend on the template's
            // spelling.
            foreach (XmlNode node in controlproperties.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "clazz":
                        clazz = node.InnerText;
                        break;
                    case "x_mm":
                        // Position and size in millimetres become pixels here; x and width use the
                        // horizontal DPI, y and height the vertical one.
                        controlDiscrit.XPos = GetLogicUnit(float.Parse(node.InnerText), 0);
                        controlDiscrit.OptionParams[node.Name] = node.InnerText;
                        break;
                    case "y_mm":
                        controlDiscrit.YPos = GetLogicUnit(float.Parse(node.InnerText), 1);
                        controlDiscrit.OptionParams[node.Name] = node.InnerText;
                        break;
                    case "width_mm":
                        controlDiscrit.Width = GetLogicUnit(float.Parse(node.InnerText), 0);
                        controlDiscrit.OptionParams[node.Name] = node.InnerText;
                        break;
                    case "height_mm":
                        controlDiscrit.Height = GetLogicUnit(float.Parse(node.InnerText), 1);
                        controlDiscrit.OptionParams[node.Name] = node.InnerText;
                        break;
                    // A cell or grid ID replaces the generated ControlID.
                    case "cell_id":
                    case "grid_id":
                        controlDiscrit.ControlID = node.InnerText;
                        break;
                    // Repeated items elements accumulate into one list, which defines the grid's
                    // column order.
                    case "items":
                        if (!controlDiscrit.OptionParams.ContainsKey("items"))
                        {
                            controlDiscrit.OptionParams.Add("items", new List<string>());
                        }
                        List<string> items = (List<string>)controlDiscrit.OptionParams["items"];
                        items.Add(node.InnerText);
                        break;
                    default:
                        controlDiscrit.OptionParams[node.Name] = node.InnerText;
                        break;
                }
            }
            if (controlDiscrit.OptionParams.Contains("content"))
            {
                // Content is trimmed and <br/> becomes a line break.
                controlDiscrit.OptionParams["content"] = controlDiscrit.OptionParams["content"].ToString().Trim().Replace("<br/>", "\n");
            }

            string jtype = clazz;
            ItemFormula formula;
            // Header items look up their DataElement; a CONTROL value in the table overrides the
            // template's clazz, and each element found adds a formula entry and a caption used in
            // validation messages.
            if (clazz != "grid_cell")
            {
                if (controlDiscrit.OptionParams.Contains("DataElement"))
                {
                    // Quotes are doubled so the code forms a valid RowFilter string literal.
                    fpmbDE.RowFilter = "DE_DM = '" + controlDiscrit.OptionParams["DataElement"].ToString().Replace("'", "''") + "'";
                    if (fpmbDE.Count > 0)
                    {
                        if (fpmbDE[0]["CONTROL"] != DBNull.Value)
                        {
                            jtype = fpmbDE[0]["CONTROL"].ToString().ToLower();
                        }
                        formula = new ItemFormula();
                        formula.ItemType = ItemFormula.Type.PM;
                        formula.Code = fpmbDE[0]["DE_DM"].ToString();
                        formula.Name = fpmbDE[0]["DE_MC"].ToString();
                        if (controlDiscrit.OptionParams.Contains("formula"))
                        {
                            formula.Formula = controlDiscrit.OptionParams["formula"].ToString();
                        }
                        itemFormulae.Add(formula);
                        controlDiscrit.OptionParams["_Caption"] = formula.Name;
                    }
                    // The code is recorded even when the table has no row for it.
                    pmDE.Add(controlDiscrit.OptionParams["DataElement"].ToString());
                }
            }

            string[] parts;
            // The first tags entry whose kind matches sets JType and the type to create; when no
            // entry matches, neither is assigned here.
            foreach (string tag in tags)
            {
                parts = tag.Split(':');
                if (parts[0] == jtype)
                {
                    controlDiscrit.JType = parts[0];
                    controlDiscrit.ControlType = parts[1];
                    break;
                }
            }
            //竖排或旋转的文字由panel1_Paint绘制
            if (controlDiscrit.OptionParams.ContainsKey("writingMode") && controlDiscrit.OptionParams["writingMode"].ToString() == "tb-rl")
            {
                // Vertical and rotated text get no control.
                controlDiscrit.ControlType = "null";
            }
            if (controlDiscrit.OptionParams.ContainsKey("rotate"))
            {
                if (controlDiscrit.OptionParams["rotate"].ToString() != "0")
                {
                    controlDiscrit.ControlType = "null";
                }
            }
            // Grid cells choose their editor from the cell table's CONTROL column: a null CONTROL
            // means a plain input, and an unknown element or an unmatched kind falls back to
            // TextEdit.
            if (controlDiscrit.JType == "grid_cell")
            {
                string cellControl = string.Empty;
                if (controlDiscrit.OptionParams.ContainsKey("DataElement4CELL"))
                {
                    fpmbDE4CELL.RowFilter = "DE_DM = '" + controlDiscrit.OptionParams["DataElement4CELL"].ToString().Replace("'", "''") + "'";
                    if (fpmbDE4CELL.Count > 0)
                    {
                        if (fpmbDE4CELL[0]["CONTROL"] != DBNull.Value)
                        {
                            cellControl = fpmbDE4CELL[0]["CONTROL"].ToString().ToLower();
                        }
                        else
                        {
                            cellControl = "input";
                        }
                        formula = new ItemFormula();
                        formula.ItemType = ItemFormula.Type.Grid;
                        formula.Code = fpmbDE4CELL[0]["DE_DM"].ToString();
                        formula.Name = fpmbDE4CELL[0]["DE_MC"].ToString();
                        if (controlDiscrit.OptionParams.Contains("formula"))
                        {
                            formula.Formula = controlDiscrit.OptionParams["formula"].ToString();
                        }
                        itemFormulae.Add(formula);
                        controlDiscrit.OptionParams["_Caption"] = formula.Name;
                    }
                    gridDE.Add(controlDiscrit.OptionParams["DataElement4CELL"].ToString());
                }
                string inputType = string.Empty;
                foreach (string tag in tags)
                {
                    parts = tag.Split(':');
                    if (parts[0] == cellControl)
                    {
                        inputType = parts[1];
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(inputType))
                {
                    controlDiscrit.OptionParams["cellinput-type"] = inputType;
                }
                else
                {
                    controlDiscrit.OptionParams["cellinput-type"] = "DevExpress.XtraEditors.TextEdit";
                }
            }
        }//--initfpcontroldiscs

        /// <summary>
        /// 根据控件描述创建票面控件
        /// </summary>
        private void InitUIs()
        {
            Control ctrl = null;
            panel1.SuspendLayout();
            foreach (ControlDiscrit discrit in FPControlsDiscs)
            {
                #region 自定义区域设计器
                // A frame flagged zdy_flag in design mode becomes a bordered panel hosting a live
                // design surface, with a toolbox to its left and a property grid to its right.
                if (discrit.JType == "frame" && designMode)
                {
                    object zdyFlag = discrit.OptionParams["zdy_flag"];
                    if (zdyFlag != null && zdyFlag.ToString().ToLower() == "true")
                    {
                        ctrl = new Panel();
                        ctrl.Location = new Point(discrit.XPos, discrit.YPos);
                        ctrl.BackColor = Color.Transparent;
                        if (discrit.Width > 0)
                        {
                            ctrl.Width = discrit.Width;
                        }
                        // 21 pixels is the minimum height used for template boxes.
                        if (discrit.Height > 21)
                        {
                            ctrl.Height = discrit.Height;
                        }
                        else
                        {
                            ctrl.Height = 21;
                        }
                        ((Panel)ctrl).BorderStyle = BorderStyle.FixedSingle;
                        panel1.Controls.Add(ctrl);
                        // Remembered so that controls dropped on the surface are stored relative
                        // to the sheet.
                        frameLocation = ctrl.Location;

                        toolbox = new FPDesignerToolBox();
                        toolbox.Location = new Point(5, discrit.YPos);
                        toolbox.Size = new Size(180, 160);
                        this.Controls.Add(toolbox);

                        propertyGrid = new DevExpress.XtraVerticalGrid.PropertyGridControl();
                        propertyGrid.Location = new Point(160 + panel1.Width, discrit.YPos);
                        propertyGrid.Size = new Size(180, 180);
                        propertyGrid.RecordWidth = 120;
                        propertyGrid.OptionsView.ShowRootCategories = false;
                        // Bool properties are edited through a two-item yes/no combo.
                        RepositoryItemImageComboBox boolEditor = propertyGrid.RepositoryItems.Add("ImageComboBoxEdit") as RepositoryItemImageComboBox;
                        try
                        {
                            boolEditor.Items.BeginUpdate();
                            boolEditor.Items.Add(new ImageComboBoxItem("是", true));
                            boolEditor.Items.Add(new ImageComboBoxItem("否", false));
                        }
                        finally
                        {
                            boolEditor.Items.EndUpdate();
                        }
                        propertyGrid.DefaultEditors.Add(typeof(bool), boolEditor);
                        propertyGrid.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(propertyGrid_CellValueChanged);
                        this.Controls.Add(propertyGrid);

                        DesignSurface surface = new DesignSurface();
                        // A new surface starts from an empty UserControl; saved surface code is
                        // loaded otherwise.
                        if (string.IsNullOrEmpty(designerInfo.ZdypmItem))
                        {
                            hostLoader = new BasicHostLoader(typeof(UserControl));
                        }
                        else
                        {
                            hostLoader = new BasicHostLoader(designerInfo.ZdypmItem);
                        }
                        // The menu command service is added before BeginLoad, the toolbox and
                        // naming services after it.
                        idh = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                        ((IServiceContainer)idh).AddService(typeof(IMenuCommandService), new MenuCommandService(surface));
                        // Component events keep pmZDYControls and itemFormulae in step with the
                        // surface.
                        IComponentChangeService iccs = (IComponentChangeService)surface.GetService(typeof(IComponentChangeService));
                        iccs.ComponentAdded += new ComponentEventHandler(iccs_ComponentAdded);
                        iccs.ComponentAdding += new ComponentEventHandler(iccs_ComponentAdding);
                        surface.BeginLoad(hostLoader);
                        ((IServiceContainer)idh).AddService(typeof(IToolboxService), toolbox);
                        ((IServiceContainer)idh).AddService(typeof(INameCreationService), new NameCreationService());
                        toolbox.DesignerHost = idh;
                        iss = (ISelectionService)surface.GetService(typeof(ISelectionService));
                        iss.SelectionChanged += new EventHandler(iss_SelectionChanged);

                        Control rootCtrl = idh.RootComponent as Control;
                        // Equal minimum and maximum sizes pin the surface root to the frame size.
                        rootCtrl.MaximumSize = ctrl.Size;
                        rootCtrl.MinimumSize = ctrl.Size;
                        rootCtrl.Top = 0;
                        rootCtrl.Left = 0;
                        rootCtrl.Margin = new Padding(0);
                        rootCtrl.Dock = DockStyle.Fill;
                        rootCtrl.BackColor = Color.Transparent;
                        Control view = surface.View as Control;
                        view.Parent = ctrl;
                        view.Dock = DockStyle.Fill;
                        rootCtrl.BackColor = Color.Transparent;

                        // A Delete item with the Delete shortcut removes the selected surface
                        // control through delMenuItem_Click.
                        ToolStripMenuItem delMenuItem = new ToolStripMenuItem();
                        delMenuItem.Name = "delMenuItem";
                        delMenuItem.Text = "删除";
                        delMenuItem.ShortcutKeys = Keys.Delete;
                        delMenuItem.Size = new Size(150, 30);
                        delMenuItem.Click += new EventHandler(delMenuItem_Click);
                        ContextMenuStrip contextMenu = new ContextMenuStrip();
                        contextMenu.Name = "contextMenu";
                        contextMenu.Size = new Size(150, 50);
                        contextMenu.Items.AddRange(new ToolStripItem[] { delMenuItem });
                        view.ContextMenuStrip = contextMenu;
                    }
                }
                #endregion

                // Kinds mapped to null, and descriptors with no type, create no control here.
                if (string.IsNullOrEmpty(discrit.ControlType) || discrit.ControlType == "null")
                {
                    continue;
                }
                ctrl = CreateControl(discrit.ControlType, discrit.JType);
                ctrl.Name = discrit.ControlID;
                // The Tag carries the data element code; DataElement wins when both kinds are
                // present.
                if (discrit.OptionParams.ContainsKey("DataElement4CELL"))
                {
                    ctrl.Tag = discrit.OptionParams["DataElement4CELL"];
                }
                if (discrit.OptionParams.ContainsKey("DataElement"))
                {
                    ctrl.Tag = discrit.OptionParams["DataElement"];
                    // Initial data is applied only at runtime.
                    if (!designMode && !string.IsNullOrEmpty(ctrl.Tag.ToString()) && pmInitialData.Contains(ctrl.Tag))
                    {
                        if (ctrl is ComboBoxEdit)
                        {
                            LoadComboItems(pmInitialData, (ComboBoxEdit)ctrl, ctrl.Tag.ToString());
                        }
                        else
                        {
                            ctrl.Text = pmInitialData[ctrl.Tag].ToString();
                        }
                    }
                }
                if (discrit.OptionParams.ContainsKey("font"))
                {
                    ctrl.Font = new Font(discrit.OptionParams["font"].ToString(), float.Parse(discrit.OptionParams["font_size"].ToString()), GraphicsUnit.Point);
                }
                if (discrit.OptionParams.ContainsKey("font_color"))
                {
                    ctrl.ForeColor = ColorTranslator.FromHtml(discrit.OptionParams["font_color"].ToString());
                }
                // A content option is applied after the initial data and replaces it.
                if (discrit.OptionParams.ContainsKey("content"))
                {
                    ctrl.Text = discrit.OptionParams["content"].ToString();
                }
                if (ctrl is Label)
                {
                    ((Label)ctrl).AutoSize = true;
                }
                // Length limits and required rules follow the same pattern as body cells in
                // AddGirdBankRow.
                if (ctrl is TextBox || ctrl is TextEdit)
                {
                    string message = string.Empty;
                    List<IValidator> validators = new List<IValidator>();
                    int maxLength;
                    if (!designMode && discrit.OptionParams["Maxlength"] != null && int.TryParse(discrit.OptionParams["Maxlength"].ToString(), out maxLength) && maxLength > 0)
                    {
                        if (ctrl is TextBox)
                        {
                            ((TextBox)ctrl).MaxLength = maxLength;
                        }
                        else if (ctrl is TextEdit)
                        {
                            ((TextEdit)ctrl).Properties.MaxLength = maxLength;
                        }
                        if (discrit.OptionParams["_Caption"] != null)
                        {
                            message = discrit.OptionParams["_Caption"].ToString() + "最多只能输入" + maxLength + "个字符";
                        }
                        validators.Add(new LengthLimitFieldValidator(maxLength, message));
                    }
                    object readOnly = discrit.OptionParams["readOnly"];
                    if (!designMode && readOnly != null && readOnly.ToString().ToLower() == "true")
                    {
                        ctrl.Enabled = false;
                    }
                    object required = discrit.OptionParams["required"];
                    if (required != null && required.ToString().ToLower() == "true")
                    {
                        ctrl.BackColor = Color.FromArgb(230, 255, 255);
                        if (!designMode)
                        {
                            message = "请输入";
                            if (discrit.OptionParams["_Caption"] != null)
                            {
                                message += discrit.OptionParams["_Caption"].ToString();
                            }
                            validators.Add(new RequiredFieldValidator(message));
                        }
                    }
                    if (validators.Count > 0)
                    {
                        if (ctrl is ComboBoxEdit || ctrl is DateEdit)
                        {
                            errProvider.SetIconPadding(ctrl, -30);
                        }
                        else
                        {
                            errProvider.SetIconPadding(ctrl, -20);
                        }
                        validator.SetControlValitors(ctrl, validators.ToArray());
                    }
                }
                // In design mode inputs are shown white and cannot be edited; combo and date
                // editors are also disabled.
                if (designMode)
                {
                    if (ctrl is TextBox)
                    {
                        ctrl.BackColor = Color.White;
                        ((TextBox)ctrl).ReadOnly = true;
                    }
                    else if (ctrl is ComboBoxEdit || ctrl is DateEdit)
                    {
                        ctrl.BackColor = Color.White;
                        ctrl.Enabled = false;
                        ((TextEdit)ctrl).Properties.ReadOnly = true;
                    }
                    else if (ctrl is TextEdit)
                    {
                        ctrl.BackColor = Color.White;
                        ((TextEdit)ctrl).Properties.ReadOnly = true;
                    }
                }
                // The Tag is replaced by "qrcode", which LoadFpD and QRCodePath search for.
                if (discrit.JType == "qrcode")
                {
                    ctrl.Tag = "qrcode";
                }
                // Images are stretched to the template box.
                if (discrit.JType == "image")
                {
                    PictureBox pb = ctrl as PictureBox;
                    pb.SizeMode = PictureBoxSizeMode.StretchImage;
                    if (pb != null && discrit.OptionParams.ContainsKey("image_dm"))
                    {
                        string dm = discrit.OptionParams["image_dm"].ToString();
                        byte[] bytes = FPManage.GetFPMBImage(dm);
                        if (bytes != null)
                        {
                            MemoryStream ms = new MemoryStream(bytes);
                            pb.Image = System.Drawing.Image.FromStream(ms);
                            ms.Close();
                        }
                    }
                }
                // Header cells are labels, optionally with a BZ note as second line; they are not
                // placed on panel1 but kept for InitTablePan.
                if (discrit.JType == "grid_cell")
                {
                    if (discrit.OptionParams.ContainsKey("BZ") && !string.IsNullOrWhiteSpace(discrit.OptionParams["BZ"].ToString()))
                    {
                        ctrl.Text = ctrl.Text + Environment.NewLine + discrit.OptionParams["BZ"].ToString();
                        if (!gridHeaderNote)
                        {
                            gridHeaderNote = true;
                        }
                    }
                    ((Label)ctrl).TextAlign = ContentAlignment.MiddleCenter;
                    ctrl.Width = discrit.Width;
                    gridHeaderCellControls.Add(discrit.ControlID, ctrl);
                }
                else
                {
                    ctrl.Location = new Point(discrit.XPos, discrit.YPos);
                    if (discrit.Width > 0)
                    {
                        ctrl.Width = discrit.Width;
                    }
                    if (discrit.Height > 21)
                    {
                        ctrl.Height = discrit.Height;
                    }
                    else
                    {
                        ctrl.Height = 21;
                    }
                    if (discrit.JType == "grid")
                    {
                        // row defaults to 1 and maxrow to 0; col is required.
                        if (discrit.OptionParams["row"] != null)
                        {
                            gridRows = int.Parse(discrit.OptionParams["row"].ToString());
                        }
                        else
                        {
                            gridRows = 1;
                        }
                        if (discrit.OptionParams["maxrow"] != null)
                        {
                            maxGridRows = int.Parse(discrit.OptionParams["maxrow"].ToString());
                        }
                        ((TableLayoutPanel)ctrl).RowCount = gridRows;
                        ((TableLayoutPanel)ctrl).ColumnCount = int.Parse(discrit.OptionParams["col"].ToString());
                        ((TableLayoutPanel)ctrl).CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
                        // In design mode a custom-column button is added to the control itself,
                        // right of the sheet.
                        if (designMode)
                        {
                            btnGridSetting = new Button();
                            btnGridSetting.Location = new Point(160 + panel1.Width, discrit.YPos);
                            btnGridSetting.Text = "自定义列";
                            btnGridSetting.Click += new EventHandler(btnGridSetting_Click);
                            this.Controls.Add(btnGridSetting);
                        }
                    }
                    panel1.Controls.Add(ctrl);
                }
            }

            //标签置于底层
            List<Control> labels = new List<Control>();
            // Labels are pushed to the back so overlapping inputs stay clickable.
            Control temp;
            foreach (object obj in panel1.Controls)
            {
                temp = (Control)obj;
                if (temp is Label)
                {
                    labels.Add(temp);
                }
            }
            foreach (Control c in labels)
            {
                temp = c;
                temp.SendToBack();
            }
            panel1.ResumeLayout();
            if (designMode)
            {
                if (propertyGrid != null)
                {
                    propertyGrid.BringToFront();
                }
            }
            // The header table is filled only after all header labels exist.
            InitTablePan();
        }//--inituis

        /// <summary>
        /// 初始化表格表头
        /// </summary>
        private void InitTablePan()
        {
            // Nothing to do without a grid.
            ControlDiscrit gridDiscrit = FPControlsDiscs.Find(con => con.JType == "grid");
            if (gridDiscrit == null)
            {
                return;
            }
            // The header table is found by its ControlID, which InitUIs used as its Name.
            gridheaderctl = (TableLayoutPanel)panel1.Controls[gridDiscrit.ControlID];
            List<string> items = (List<string>)gridDiscrit.OptionParams["items"];
            gridcolumnTypes = new string[items.Count];
            int column = 0;
            // Header labels are placed in items order; each items ID must name a grid_cell
            // descriptor.
            foreach (string celltrlid in items)
            {
                Control cell = (Control)gridHeaderCellControls[celltrlid];
                cell.Anchor = AnchorStyles.None;
                // The first cell fixes the single header row height at its height plus 4, and the
                // table height at its height plus 12.
                if (gridheaderctl.RowStyles.Count == 0)
                {
                    gridheaderctl.RowStyles.Add(new RowStyle(SizeType.Absolute, cell.Height + 4));
                    gridheaderctl.Height = cell.Height + 12;
                }
                ControlDiscrit cellDiscrit = FPControlsDiscs.Find(con => con.ControlID == celltrlid);
                gridheaderctl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, cellDiscrit.Width));
                gridheaderctl.Controls.Add(cell, column, 0);
                gridcolumnTypes[column] = cellDiscrit.OptionParams["cellinput-type"].ToString();
                column++;
            }
            // The designer shows saved custom columns; at runtime one blank row is added and the
            // body drawn.
            if (designMode)
            {
                CustomGrid(new List<ZDYGridCellProperty>());
            }
            else
            {
                AddGirdBankRow();
                RedrawGrid();
            }
        }//--inittablepan

        private void link_Click(object sender, EventArgs args)
        {
            Control ctr = sender as Control;
            if (ctr == null || ctr.Tag == null)
            {
                return;
            }
            string tagstr = ctr.Tag.ToString();
            // The add button refuses once maxrow is reached, counting the rows of the current body
            // table.
            if (tagstr == "+")
            {
                if (maxGridRows > 0 && contenttabctrl.RowCount >= maxGridRows)
                {
                    MessageBox.Show("您最多可以添加" + maxGridRows.ToString() + "行", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                AddGirdBankRow();
            }
            else
            {
                // A remove button's operator row minus 1 is the body row index, since row 0 holds
                // the add button.
                TableLayoutPanelCellPosition position = operpan.GetCellPosition(ctr);
                int rowIndex = position.Row - 1;
                RemoveGridRow(rowIndex);
            }
            // Both actions rebuild the body and button tables.
            RedrawGrid();
        }//--link_click

        /// <summary>
        /// 画竖排文字
        /// 不知道为什么，只能通过panel的paint事件才可以画竖向文字，而其它控件不行，目前没有找到原因。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            // Draws what has no control: vertical labels and lines at zoomed positions shifted by
            // the scroll offset, then the extra contents.
            foreach (ControlDiscrit cd in FPControlsDiscs)
            {
                if (cd.JType == "label" && cd.OptionParams.ContainsKey("writingMode") && cd.OptionParams["writingMode"].ToString() == "tb-rl"
                    && cd.OptionParams.ContainsKey("content"))
                {
                    Font font = null;
                    if (cd.OptionParams.ContainsKey("font"))
                    {
                        font = new Font(cd.OptionParams["font"].ToString(), float.Parse(cd.OptionParams["font_size"].ToString()), GraphicsUnit.Point);
                    }
                    else
                    {
                        font = new Font("宋体", 10.5f, GraphicsUnit.Point);
                    }
                    Color fcolor = Color.Black;
                    if (cd.OptionParams.ContainsKey("font_color"))
                    {
                        fcolor = ColorTranslator.FromHtml(cd.OptionParams["font_color"].ToString());
                    }
                    SolidBrush myBrush = new SolidBrush(fcolor);
                    StringFormat drawFormat = new StringFormat(StringFormatFlags.DirectionVertical);
                    e.Graphics.DrawString(cd.OptionParams["content"].ToString().Trim(), font, myBrush, this.GetLogicUnit(float.Parse(cd.OptionParams["X_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.X, this.GetLogicUnit(float.Parse(cd.OptionParams["Y_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.Y, drawFormat);
                    font.Dispose();
                    myBrush.Dispose();
                }
                else if (cd.JType == "line")
                {
                    Color bcolor = cd.OptionParams.ContainsKey("line_color") ? ColorTranslator.FromHtml(cd.OptionParams["line_color"].ToString()) : Color.Black;
                    float bsize = 1.0f;
                    if (cd.OptionParams.ContainsKey("line_size"))
                    {
                        float.TryParse(cd.OptionParams["line_size"].ToString(), out bsize);
                    }
                    Pen bpen = new Pen(bcolor, bsize);
                    e.Graphics.DrawLine(bpen, this.GetLogicUnit(float.Parse(cd.OptionParams["beginX_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.X,
                        this.GetLogicUnit(float.Parse(cd.OptionParams["beginY_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.Y,
                        this.GetLogicUnit(float.Parse(cd.OptionParams["endX_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.X,
                        this.GetLogicUnit(float.Parse(cd.OptionParams["endY_mm"].ToString()) * zoomSize, 0) + this.panel1.AutoScrollPosition.Y);
                    bpen.Dispose();
                }
            }
            this.DrawExtraContents(e.Graphics, extraContents.ToArray(), true);
        }

        //沙盘删除菜单
        private void delMenuItem_Click(object sender, EventArgs e)
        {
            Control ctr = iss.PrimarySelection as Control;
            if (ctr == null)
            {
                return;
            }
            // The surface control and its ControlProperty share a Name, which is how the property
            // entry and the header formula entry are found and removed before the standard Delete
            // command removes the selected component.
            ControlProperty ctrlP = pmZDYControls.Find(cp =>
            {
                return cp.Name == ctr.Name;
            });//--根据PM定义来寻找对应控件。PM和Winform中应用组件的名称共享！
            pmZDYControls.Remove(ctrlP);//在PM中移除组件
            itemFormulae.RemoveAll(tif =>
             {
                 return tif.Code == ctr.Name && tif.ItemType == ItemFormula.Type.PM;
             });//在票据组件中也移除
            IMenuCommandService ims = (IMenuCommandService)idh.GetService(typeof(IMenuCommandService));
            ims.GlobalInvoke(StandardCommands.Delete);//余下是Winforms中抹去控件
            changed = true;
        }

        //自定义列按钮
        private void btnGridSetting_Click(object sender, EventArgs e)
        {
            // Clones the current custom columns first, because the dialog edits the live list;
            // CustomGrid needs the old set to remove their header labels before adding the new
            // ones.
            List<ZDYGridCellProperty> olgproList = new List<ZDYGridCellProperty>();
            foreach (ZDYGridCellProperty proList in zydGridCellPropertyList)
            {
                olgproList.Add((ZDYGridCellProperty)proList.Clone());
            }
            FPZDYGrid fpZdyGrid = new FPZDYGrid(zydGridCellPropertyList, itemFormulae, fpmbDE4CELL);
            if (fpZdyGrid.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!changed)
                {
                    changed = fpZdyGrid.Changed;
                }
                CustomGrid(olgproList);
            }
        }
        //重载票据对话框里的行，使得可以添加自定义列
        private void CustomGrid(List<ZDYGridCellProperty> oldCols)
        {
            ZDYGridCellProperty oldCol;
            // Old custom labels are removed by CellID and the column count is reduced for each.
            foreach (ZDYGridCellProperty rc in oldCols)
            {
                oldCol = rc;
                gridheaderctl.Controls.RemoveByKey(oldCol.CellID);
                gridheaderctl.ColumnCount--;
            }
            gridheaderctl.SuspendLayout();
            for (int ic = gridheaderctl.ColumnCount; ic < gridheaderctl.ColumnStyles.Count; ic++)
            {
                gridheaderctl.ColumnStyles.RemoveAt(gridheaderctl.ColumnCount);
            }

            Label l;
            ZDYGridCellProperty proList;
            foreach(ZDYGridCellProperty rpl in zydGridCellPropertyList)
            {
                proList = rpl;
                l = new Label();
                l.Name = proList.CellID;
                l.Font = proList.Font;
                l.Text = proList.Text;
                l.AutoSize = true;
                l.Anchor = AnchorStyles.None;

                gridheaderctl.ColumnStyles.Add(new ColumnStyle(
                    SizeType.Absolute, proList.Width + 2));
                // ColumnCount++ supplies the current count as the new column index, then grows the
                // table by one.
                gridheaderctl.Controls.Add(l, gridheaderctl.ColumnCount++,
                    0);
            }
            gridheaderctl.ResumeLayout();

        }//--customgrid

        private void DrawExtraContents(Graphics graphics, ExtraContent[] contents, bool isZoom)
        {
            // With isZoom the content is scaled by zoomSize and shifted by the scroll offset for
            // painting on screen; without it, as for BuildPrintOut, it is drawn at 100 %. Regions
            // are millimetres converted to pixels.
            float size = 1;
            int xoffset = 0, yoffset = 0;
            if (isZoom)
            {
                size = this.zoomSize;
                xoffset = this.panel1.AutoScrollPosition.X;
                yoffset = this.panel1.AutoScrollPosition.Y;
            }
            foreach (ExtraContent content in contents)
            {
                switch (content.ContentType)
                {
                    case ExtraContent.Type.Text:
                        if (!string.IsNullOrWhiteSpace(content.Content) && content.Font != null && content.Region != null)
                        {
                            SolidBrush brush = new SolidBrush(content.Color);
                            Font font = new Font(content.Font.FontFamily, content.Font.Size * size, content.Font.Style, content.Font.Unit);
                            graphics.DrawString(content.Content, font, brush, GetLogicUnit(content.Region.X * size, 0) + xoffset, GetLogicUnit(content.Region.Y * size, 0) + yoffset);
                            font.Dispose();
                            brush.Dispose();
                        }
                        break;
                    case ExtraContent.Type.Image:
                        if (content.Image != null && content.Region != null)
                        {
                            MemoryStream ms = new MemoryStream(content.Image);
                            graphics.DrawImage(Image.FromStream(ms), GetLogicUnit(content.Region.X * size, 0) + xoffset, GetLogicUnit(content.Region.Y * size, 0) + yoffset, GetLogicUnit(content.Region.Width * size, 0), GetLogicUnit(content.Region.Height * size, 0));
                            ms.Close();
                        }
                        break;
                }
            }
        }

        #region 设计器控件事件方法

        //添加控件前检查
        private void iccs_ComponentAdding(object sender, ComponentEventArgs e)
        {
            // The surface root itself is ignored.
            Control ctr = e.Component as Control;
            if (ctr == null || ctr is UserControl)
            {
                return;
            }
            IToolboxService ts = idh.GetService(typeof(IToolboxService)) as IToolboxService;//Host应用程序实现了IToolboxService接口。
            if (ts == null)
            {
                return;
            }
            ToolboxItem toolboxItem = ts.GetSelectedToolboxItem();

            // A text box takes its name from the toolbox item's MyName property; a name already in
            // pmZDYControls throws out of the adding event.
            if (ctr is TextBox)
            {
                string ctrName;
                ctrName = toolboxItem.Properties["MyName"].ToString();
                ControlProperty ctrlProperty = pmZDYControls.Find(cp =>
                {
                    return cp.Name == ctrName;
                });
                if (ctrlProperty != null)
                {
                    throw new Exception(toolboxItem.DisplayName + "已经被添加");
                }
            }
        }

        //添加控件
        private void iccs_ComponentAdded(object sender, ComponentEventArgs e)
        {
            Control ctr = e.Component as Control;
            if (ctr == null || ctr is UserControl)
            {
                return;
            }
            IToolboxService ts = idh.GetService(typeof(IToolboxService)) as IToolboxService;
            if (null != ts)
            {
                ToolboxItem toolboxItem = ts.GetSelectedToolboxItem();
                if (ctr is TextBox)
                {
                    // The control and its site are renamed to the data element code so later
                    // lookups by Name work; a code found in the lookup table also gets a header
                    // formula entry.
                    ctr.Name = toolboxItem.Properties["MyName"].ToString();
                    ctr.Site.Name = ctr.Name; //从DE_DM中寻找对应的数据元，若存在，加入票据元素
                    fpmbDE.RowFilter = "DE_DM = '" + ctr.Name.Replace("'", "''") + "'";
                    if (fpmbDE.Count > 0)
                    {
                        ItemFormula tif = new ItemFormula();
                        tif.ItemType = ItemFormula.Type.PM;
                        tif.Code = ctr.Name;
                        tif.Name = fpmbDE[0]["DE_MC"].ToString();
                        itemFormulae.Add(tif);
                    }
                }
            }

            // Every added control is recorded with its layout relative to the frame.
            ControlProperty ctrlP = new ControlProperty(ctr, frameLocation); //类型，布局
            pmZDYControls.Add(ctrlP);
            if (isLoaded)//加载完成后添加控件才视为对票据的修改
            {
                changed = true;
            }
        }

        private void iss_SelectionChanged(object sender, EventArgs e)
        {
            Control ctr = iss.PrimarySelection as Control;
            if (ctr == null)
            {
                return;
            }
            // The property grid shows the selected control's entry, or nothing when it has none.
            ControlProperty ctrlP = pmZDYControls.Find(cp =>
            {
                return cp.Name == ctr.Name;
            });
            propertyGrid.SelectedObject = ctrlP;
        }

        private void propertyGrid_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            changed = true;
        }
        #endregion
        #endregion
    }
}
