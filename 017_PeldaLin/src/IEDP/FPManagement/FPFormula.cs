/*
 * Lets the user edit the formula text of every item in a caller-supplied list, where each item is
 * either a PM item or a Grid column. Load builds a tree and a button per item; selecting a tree
 * node loads that item's formula into the memo box, and the item, operator and SUM/AVG controls
 * insert text at the caret. Both switching nodes and closing the form first validate the edited
 * text with Check on a cloned item, and only then write the text back onto the item object held in
 * the shared list. Check replaces each reference with a random number and evaluates the result
 * with Jint, and an application-wide message filter hides the column list on outside clicks.
 */
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    public partial class FPFormula : Form, IMessageFilter
    {
        //是否有改变（添加、修改或删除）
        private bool changed = false;

        //脚本引擎
        private Jint.Engine jintEngine = new Jint.Engine();

        //取数公式集合
        private List<ItemFormula> itemFormulae;

        //当前编辑的公式
        private ItemFormula selectedItem;

        //上一次选中的树节点
        private TreeNode selectedNode;

        //聚合函数枚举
        private enum AggregationOp:byte
        {
            Sum = 0,
            Avg = 1
        }

        //当前的聚合函数
        private AggregationOp COP; 

        /// <summary>
        /// The list is kept by reference, so formulas saved by AfterSelect and FormClosing land on
        /// the caller's own ItemFormula objects. The message filter registered here stays active
        /// for the whole application, not only this form, so it runs for every message while the
        /// filter is registered.
        /// </summary>
        public FPFormula(List<ItemFormula> itemFormulae)
        {
            if (itemFormulae == null)
            {
                throw new ArgumentNullException("itemFormulae");
            }

            this.itemFormulae = itemFormulae;

            InitializeComponent();
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Set by every TextChanged, including when AfterSelect loads a stored formula into the
        /// box, so it turns true as soon as any item node is selected, even if nothing is edited.
        /// </summary>
        public bool Changed
        {
            get
            {
                return this.changed;
            }
        }

        //检查公式是否完整有效
        private bool Check(ItemFormula itemFormula, out string errorMsg)
        {
            // Empty text and a null item count as valid, so a cleared formula always passes and
            // the tree selection or close goes ahead.
            errorMsg = string.Empty;

            if (itemFormula == null || string.IsNullOrEmpty(itemFormula.Formula))
            {
                return true;
            }

            // Only the value of the whole expression is tested, so each reference just needs some
            // nonzero number: 1 to 999 keeps divisors from being zero.
            Random r = new Random();
            //将公式中的元素和聚合函数替换为数值
            string temp = RemoveNumUpper(itemFormula.Formula.ToLower());
            // Worked case: "NUMUPPER(a+SUM(b))" is lowercased and unwrapped to "a+sum(b)", then
            // split into "a" and "sum(b)". "a" becomes, say, 57 and "sum(b)" becomes 312, so Jint
            // evaluates "57+312" to 369, which parses as decimal and passes.
            StringBuilder sb = new StringBuilder(temp);
            List<string> replaceItem = new List<string>();

            // Splitting on operators only, so parentheses stay attached to the pieces, e.g. "(a"
            // or "b)"; the branches below handle them.
            string[] arr = temp.Split(new string[] { "+", "-", "*", "/" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in arr)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                string _item = item.Trim().ToLower();

                if (_item.Length == 0)
                {
                    continue;
                }

                //聚合函数
                if (_item.StartsWith("sum(")
                    || _item.StartsWith("avg("))
                {
                    // After the first replacement every occurrence of that token is already a
                    // number, so a repeated token is skipped.
                    if (replaceItem.Contains(_item))
                    {
                        continue;
                    }

                    //聚合函数只能用在票面元素里，表格元素的公式中不能使用聚合函数
                    if (itemFormula.ItemType == ItemFormula.Type.Grid)
                    {
                        errorMsg = "表格的列不支持聚合函数";
                        return false;
                    }

                    int index1 = _item.IndexOf("(");
                    int index2 = _item.IndexOf(")");

                    // Catches ")" before "(" and a missing ")", e.g. "sum)b(" or "sum(b".
                    if (index1 > index2 || index2 == -1)
                    {
                        errorMsg = "函数错误";
                        return false;
                    }

                    string itemCode = _item.Substring(index1 + 1, index2 - index1 - 1).Trim().ToLower();

                    bool exists = false;

                    //查找聚合的表格列是否存在
                    foreach (var iF in itemFormulae)
                    {
                        // The item's own code is skipped, so a formula cannot aggregate or refer
                        // to itself.
                        if (iF.Code == itemFormula.Code)
                        {
                            continue;
                        }

                        if (iF.ItemType == ItemFormula.Type.Grid
                            && iF.Code.ToLower() == itemCode)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        if (!string.IsNullOrEmpty(_item))
                        {
                            errorMsg = _item + "不存在";
                        }

                        return false;
                    }
                }
                else
                {
                    //去掉括号
                    _item = _item.Replace("(", string.Empty).Replace(")", string.Empty);

                    if (replaceItem.Contains(_item))
                    {
                        continue;
                    }

                    decimal val;

                    //数值常量
                    if (decimal.TryParse(_item, out val))
                    {
                        // Numeric constants are left in the text as they are and passed to the
                        // evaluator unchanged.
                        continue;
                    }

                    bool exists = false;

                    //查找使用的票面元素和表格列是否存在（票面上）
                    foreach (var iF in itemFormulae)
                    {
                        if (iF.Code == itemFormula.Code)
                        {
                            continue;
                        }

                        // A Grid item may refer only to other Grid columns; a PM item may refer to
                        // any item code.
                        if (itemFormula.ItemType == ItemFormula.Type.Grid)
                        {
                            //表格元素的公式中不能使用票面元素
                            if (iF.ItemType == ItemFormula.Type.Grid
                                && iF.Code.ToLower() == _item)
                            {
                                exists = true;
                                break;
                            }
                        }
                        else
                        {
                            if (iF.Code.ToLower() == _item)
                            {
                                exists = true;
                                break;
                            }
                        }
                    }

                    //引用的票面元素和列元素在格式单上不存在
                    if (!exists)
                    {
                        if (!string.IsNullOrEmpty(_item))
                        {
                            errorMsg = _item + "不存在，请确认表格列的公式中不包含票面元素";
                        }

                        return false;
                    }
                }

                //使用正则表达式查找在公式中的元素
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(?<=[\+\-\*/\s\(]|^)" + _item.Replace("(", @"\(").Replace(")", @"\)") + @"(?=[\+\-\*/\s\)]|$)");
                //替换为随机数
                string replaced = reg.Replace(sb.ToString(), r.Next(1, 1000).ToString());
                sb.Clear();
                sb.Append(replaced);

                replaceItem.Add(_item);
            }

            try
            {
                // Tolerant parsing lets Jint accept loosely formed input; any parse or runtime
                // error falls to the catch and fails the check without a message.
                object result = jintEngine.Execute(sb.ToString(), new Jint.Parser.ParserOptions { Tolerant = true }).GetCompletionValue().ToObject();

                if (result == null)
                {
                    return false;
                }

                decimal val;

                // A non-numeric completion value, such as the infinity from dividing by a literal
                // 0, fails decimal parsing and so fails the check.
                return decimal.TryParse(result.ToString(), out val);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Strips one NUMUPPER wrapper only when it spans the whole text: "numupper(a+b)" has "("
        /// at index 8 and ")" last, giving "a+b". Check passes lowercase text, hence the
        /// case-insensitive comparison.
        /// </summary>
        private string RemoveNumUpper(string formula)
        {
            int startIndex = 0;
            int endIndex = formula.LastIndexOf(")");

            if (formula.StartsWith("NumUpper(", StringComparison.OrdinalIgnoreCase)
                    && endIndex == formula.Length - 1)
            {
                startIndex = formula.IndexOf("(");

                return formula.Substring(startIndex + 1, endIndex - startIndex - 1);
            }

            return formula;
        }

        //显示表格列下拉表格
        private void ShowGridCellList(object sender)
        {
            // Places the hidden column list just below the clicked SUM or AVG button; the list is
            // a child of the form, so the button's offsets inside its containers are added up.
            Control ctl = sender as Control;

            if (sender == null)
            {
                return;
            }

            this.lbxGridCell.Visible = true;

            this.lbxGridCell.Location = new System.Drawing.Point(pnlItems.Location.X + this.gpOperator.Location.X + ctl.Location.X,
                                                            this.gpOperator.Location.Y + ctl.Location.Y + ctl.Height);
        }

        //构造树型结构的元数据引用
        private void FPFormula_Load(object sender, EventArgs e)
        {
            // The two root nodes have no Tag, which is how AfterSelect tells them apart from item
            // nodes and makes the editor read-only for them.
            TreeNode nodePM = new TreeNode();
            nodePM.Name = "ndPM";
            nodePM.Text = "票面元素";

            this.tvItems.Nodes.Add(nodePM);

            TreeNode nodeGridCol = new TreeNode();
            nodeGridCol.Name = "ndGrid";
            nodeGridCol.Text = "表格列";

            this.tvItems.Nodes.Add(nodeGridCol);

            foreach (var itm in this.itemFormulae)
            {
                TreeNode nd = new TreeNode(itm.Name);
                //引用数据
                nd.Tag = itm;

                Button btn = new Button();
                btn.FlatStyle = FlatStyle.Popup;
                btn.AutoSize = true;
                btn.Text = string.Format("{0}（{1}）", itm.Name, itm.Code);
                //引用数据
                btn.Tag = itm;

                btn.Click += new EventHandler(btn_Click);

                if (itm.ItemType == ItemFormula.Type.PM)
                {
                    nodePM.Nodes.Add(nd);

                    this.flpPM.Controls.Add(btn);
                }
                else
                {
                    //表格元素
                    nodeGridCol.Nodes.Add(nd);

                    this.flpGrid.Controls.Add(btn);

                    // Only Grid items go into the aggregation list, since SUM and AVG accept only
                    // Grid columns.
                    this.lbxGridCell.Items.Add(itm);
                }
            }

            this.tvItems.ExpandAll();
        }

        //点击元数据按钮
        void btn_Click(object sender, EventArgs e)
        {
            // The box is read-only while a root node or nothing is selected, so item codes cannot
            // be typed into a formula with no owner.
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            Button btn = (Button)sender;
            ItemFormula itemFormula = btn.Tag as ItemFormula;

            if (itemFormula == null)
            {
                return;
            }

            // The caret is saved before Text is replaced and then set just past the insertion:
            // caret 3 and code "abc" end at 6.
            int selectionStart = tbxFormula.SelectionStart;

            //公式里插入引用
            tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, itemFormula.Code);

            this.tbxFormula.SelectionStart = selectionStart + itemFormula.Code.Length;
        }

        //清空
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Only the text is cleared; the stored formula changes when the node is switched or
            // the form closes.
            tbxFormula.Text = string.Empty;
        }

        //加法
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            int selectionStart = tbxFormula.SelectionStart;

            tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, "+");

            this.tbxFormula.SelectionStart = selectionStart + 1;
        }

        //减法
        private void btnSubstract_Click(object sender, EventArgs e)
        {
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            int selectionStart = tbxFormula.SelectionStart;

            tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, "-");

            this.tbxFormula.SelectionStart = selectionStart + 1;
        }

        //乘法
        private void btnMultiply_Click(object sender, EventArgs e)
        {
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            int selectionStart = tbxFormula.SelectionStart;

            tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, "*");

            this.tbxFormula.SelectionStart = selectionStart + 1;
        }

        //除法
        private void btnDivide_Click(object sender, EventArgs e)
        {
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            int selectionStart = tbxFormula.SelectionStart;

            tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, "/");

            this.tbxFormula.SelectionStart = selectionStart + 1;
        }

        //切换的时候检查公式
        private void tvItems_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The text is checked as the formula of the previously selected node; nothing is
            // checked before the first item is picked or when the box is blank.
            if (selectedNode == null || tbxFormula.Text.Trim().Length == 0)
            {
                return;
            }

            string errorMsg;

            //使用一个临时公式检查
            ItemFormula itemFormula = (ItemFormula)((ItemFormula)selectedNode.Tag).Clone();

            itemFormula.Formula = tbxFormula.Text;

            if (!Check(itemFormula, out errorMsg))
            {
                if (string.IsNullOrEmpty(errorMsg))
                {
                    MessageBox.Show("公式错误", "公式检查", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(errorMsg, "公式检查", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Cancelling keeps the user on the item with the bad formula until it is fixed.
                e.Cancel = true;

                //选中上一次有问题的节点
                tvItems.SelectedNode = selectedNode;
            }
        }

        //切换票面元素或表格列的时候，显示对应的公式
        private void tvItems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            ItemFormula itemFormula = e.Node.Tag as ItemFormula;

            if (itemFormula == null)
            {
                //外层节点，显示为空
                if (selectedItem != null && !tbxFormula.Properties.ReadOnly)
                {
                    selectedItem.Formula = this.tbxFormula.Text.Trim();
                }

                tbxFormula.Properties.ReadOnly = true;
                this.tbxFormula.Text = string.Empty;
            }
            else
            {
                // The old text is read and saved before it is replaced by the new item's formula,
                // since the same box serves every item.
                string formula = this.tbxFormula.Text.Trim();
                //保存上一次切换前的公式
                if (selectedItem != null && !this.tbxFormula.Properties.ReadOnly)
                {
                    selectedItem.Formula = formula;
                }

                selectedItem = itemFormula;
                this.tbxFormula.Text = itemFormula.Formula;

                selectedNode = e.Node;
                this.tbxFormula.Properties.ReadOnly = false;

                // The caret is put at the end so new inserts append to the loaded formula.
                this.tbxFormula.SelectionStart = this.tbxFormula.Text.Length;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //是否有修改
        private void tbxFormula_TextChanged(object sender, EventArgs e)
        {
            this.changed = true;
        }

        //关闭的时候检查公式
        private void FPFormula_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With no item ever selected there is nothing to check, and DialogResult stays as set
            // by the close button.
            if (this.selectedItem == null)
            {
                return;
            }

            string errorMsg;

            //使用一个临时公式检查
            ItemFormula itemFormula = (ItemFormula)this.selectedItem.Clone();

            itemFormula.Formula = tbxFormula.Text;

            if (!Check(itemFormula, out errorMsg))
            {
                if (string.IsNullOrEmpty(errorMsg))
                {
                    MessageBox.Show("公式错误", "公式检查", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(errorMsg, "公式检查", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                e.Cancel = true;
            }
            else
            {
                // On success the DialogResult is set to OK, and the text is written back only
                // while an item is selected.
                if (!this.tbxFormula.Properties.ReadOnly)
                    selectedItem.Formula = tbxFormula.Text;
                this.DialogResult = DialogResult.OK;
            }
        }

        //合计
        private void btnSum_Click(object sender, EventArgs e)
        {
            // The chosen aggregation is kept until a column is double-clicked in the list, which
            // reads it to choose the wrapper.
            this.COP = AggregationOp.Sum;

            ShowGridCellList(sender);
        }

        //平均值
        private void btnAvg_Click(object sender, EventArgs e)
        {
            this.COP = AggregationOp.Avg;

            ShowGridCellList(sender);
        }

        //插入选中表格列的聚合函数
        private void lbxGridCell_DoubleClick(object sender, EventArgs e)
        {
            if (tbxFormula.Properties.ReadOnly)
            {
                return;
            }

            ItemFormula itemFormula = lbxGridCell.SelectedItem as ItemFormula;

            if (itemFormula == null)
            {
                return;
            }

            string text;
            int selectionStart = tbxFormula.SelectionStart;

            // SUM or AVG wrappers are written in uppercase; Check lowercases the formula before
            // matching "sum(" and "avg(".
            switch (this.COP)
            {
                case AggregationOp.Avg:
                    text = "AVG(" + itemFormula.Code + ")";
                    //公式里插入引用
                    tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, text);

                    this.tbxFormula.SelectionStart = selectionStart + text.Length;
                    break;

                case AggregationOp.Sum:
                    text = "SUM(" + itemFormula.Code + ")";
                    //公式里插入引用
                    tbxFormula.Text = tbxFormula.Text.Insert(tbxFormula.SelectionStart, text);

                    this.tbxFormula.SelectionStart = selectionStart + text.Length;
                    break;
            }

            this.lbxGridCell.Visible = false;
        }

        //数字大写
        private void btnNumUpper_Click(object sender, EventArgs e)
        {
            // The whole formula is wrapped; RemoveNumUpper removes this wrapper before Check
            // evaluates the expression.
            tbxFormula.Text = tbxFormula.Text.Insert(0,"NUMUPPER(");

            tbxFormula.Text += ")";

            // The caret goes just inside the closing parenthesis.
            this.tbxFormula.SelectionStart = tbxFormula.Text.Length - 1;
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // The values 0x201 to 0x209 are the Win32 mouse-button down, up and double-click
            // messages, so a click in any window other than the list hides it.
            if (this.lbxGridCell.Visible && m.HWnd != this.lbxGridCell.Handle)
            {
                if (0x201 <= m.Msg && m.Msg <= 0x209)
                {
                    this.lbxGridCell.Visible = false;
                }
            }
            // Returning false lets every message go on to its target, so the click that hides the
            // list still takes effect.
            return false;
        }
    }
}
