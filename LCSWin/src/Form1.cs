using System;
using System.Collections;
using System.Windows.Forms;

namespace LCSWin
{
	/// <summary>
	/// The main window: Woods and the 6- and 11-bit multiplexer, each with ZCS or XCS, stepped
	/// one trial or N at a time, with the rule population and the last GA event shown.
	/// </summary>
	public partial class Form1 : Form
	{
		private MuxProblem mux;
		private Woods woods;

		// Labels of the parts of GetGAInfo, in the order the systems write them.
		private static readonly string[] gaParts = {"Roditelj 1", "Roditelj 2",
			"Dijete 1 nakon krizanja", "Dijete 2 nakon krizanja",
			"Dijete 1 nakon mutacije", "Dijete 2 nakon mutacije",
			"Dijete 1 (subsumpcija)", "Dijete 2 (subsumpcija)"};

		public Form1()
		{
			InitializeComponent();
			// Woods is made last, so its XCS parameters are the ones in force at the start.
			mux = new MuxProblem();
			woods = new Woods();
			SetColumns();
			ShowState();
		}

		private void rbProblem_CheckedChanged(object sender, EventArgs e)
		{
			// Each switch also unchecks a button; only the checked one acts.
			if (!((RadioButton)sender).Checked)
				return;

			CFS cfs = (rbZCS.Checked ? CFS.ZCS : CFS.XCS);
			if (rbWoods.Checked) woods.CurrentCFS = cfs;
			else if (rbMux6.Checked)
			{
				if (cfs == CFS.ZCS) mux.SetMUX6ZCS();
				else mux.SetMUX6XCS();
			}
			else
			{
				if (cfs == CFS.ZCS) mux.SetMUX11ZCS();
				else mux.SetMUX11XCS();
			}
			// A system built for the sizes of another problem must not be stepped, so every
			// switch starts a new one.
			NewSystem();
			btnFindFood.Enabled = btnLoadEnvironment.Enabled = rbWoods.Checked;
			SetColumns();
			ShowState();
		}

		private void NewSystem()
		{
			if (rbWoods.Checked) woods.CreateNewSystem();
			else if (mux.CurrentCFS == CFS.XCS) mux.CreateNewXCS();
			else mux.CreateNewZCS();
			lblResult.Text = "";
		}

		private void btnNewSystem_Click(object sender, EventArgs e)
		{
			NewSystem();
			ShowState();
		}

		private void btnStep_Click(object sender, EventArgs e)
		{
			if (rbWoods.Checked)
			{
				if (woods.Found) woods.Reset();
				lblResult.Text = (woods.StepInto() ? "Hrana pronadjena!" : "");
			}
			else mux.StepInto();
			ShowState();
		}

		private void btnFindFood_Click(object sender, EventArgs e)
		{
			if (woods.Found) woods.Reset();
			lblResult.Text = "Broj koraka do hrane = " + woods.FindFood();
			ShowState();
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			int count;
			if (!int.TryParse(txtCount.Text, out count) || count < 1)
				return;

			Cursor = Cursors.WaitCursor;
			if (rbWoods.Checked)
			{
				if (woods.Found) woods.Reset();
				double steps = 0;
				for (int i = 0; i < count; i++)
					steps += woods.FindFood();
				lblResult.Text = "Prosjek koraka do hrane na " + count + " uzoraka = " + steps / count;
			}
			else
				for (int i = 0; i < count; i++)
					mux.StepInto();
			Cursor = Cursors.Default;
			ShowState();
		}

		private void btnLoadEnvironment_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog() != DialogResult.OK)
				return;

			woods.CreateNewEnvironment(openFileDialog.FileName);
			lblResult.Text = "";
			ShowState();
		}

		private void SetColumns()
		{
			// Numeric columns are aligned right; lvRules_ColumnClick sorts them by value.
			lvRules.Columns.Clear();
			lvRules.Items.Clear();
			lvRules.Columns.Add(new ColHeader("Uvjet", 140, HorizontalAlignment.Left, true));
			lvRules.Columns.Add(new ColHeader("Akcija", 60, HorizontalAlignment.Left, true));
			if (rbZCS.Checked)
				lvRules.Columns.Add(new ColHeader("Snaga", 120, HorizontalAlignment.Right, true));
			else
			{
				lvRules.Columns.Add(new ColHeader("Predikcija (p)", 130, HorizontalAlignment.Right, true));
				lvRules.Columns.Add(new ColHeader("Pogreska (epsilon)", 130, HorizontalAlignment.Right, true));
				lvRules.Columns.Add(new ColHeader("Dobrota (F)", 130, HorizontalAlignment.Right, true));
			}
			lvRules.Columns.Add(new ColHeader("U odgovarajucem skupu", 140, HorizontalAlignment.Left, true));
			lvRules.Columns.Add(new ColHeader("U skupu akcija", 100, HorizontalAlignment.Left, true));
			if (rbXCS.Checked)
				lvRules.Columns.Add(new ColHeader("F * p", 130, HorizontalAlignment.Right, true));
		}

		private void ShowState()
		{
			if (rbWoods.Checked)
			{
				// 0 tree, 1 empty, 2 the agent, 3 food.
				int[,] env = woods.Environment;
				string grid = "";
				for (int i = 0; i < env.GetLength(0); i++)
				{
					for (int j = 0; j < env.GetLength(1); j++)
						grid += "o.+H"[env[i,j]];
					grid += "\n";
				}
				lblGrid.Text = grid;
				lblTime.Text = "Vrijeme sustava: " + woods.SystemTime;
				lblState.Text = "";
			}
			else
			{
				// XCS scores only its exploit trials.
				int right = (mux.CurrentCFS == CFS.XCS ? mux.countXCS : mux.countZCS);
				int total = (mux.CurrentCFS == CFS.XCS ? mux.countTotalXCS : mux.GetSystemTime);
				lblGrid.Text = "";
				lblTime.Text = "Vrijeme sustava: " + mux.GetSystemTime;
				lblState.Text = "Stanje: " + mux.GetSystemState + "   Akcija: " + mux.GetSystemAction;
				lblResult.Text = "Tocnost: " + right + " od " + total + (total > 0 ? " (" + (100.0 * right / total).ToString("0.##") + "%)" : "");
			}

			string rules = (rbWoods.Checked ? woods.GetClassifierInfo : mux.GetClassifierInfo);
			lvRules.BeginUpdate();
			lvRules.Items.Clear();
			foreach (string rule in rules.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries))
				lvRules.Items.Add(new ListViewItem(rule.Split(' ')));
			lvRules.EndUpdate();

			string[] ga = (rbWoods.Checked ? woods.GetGAInfo : mux.GetGAInfo).Split(';');
			ArrayList lines = new ArrayList();
			for (int i = 0; i < ga.Length && i < gaParts.Length; i++)
				if (ga[i] != "") lines.Add(gaParts[i] + ": " + ga[i]);
			txtGAInfo.Lines = (string[])lines.ToArray(typeof(string));
		}

		private void lvRules_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			ColHeader column = (ColHeader)lvRules.Columns[e.Column];
			// The comparers take the flag inverted, so the first click sorts ascending.
			column.ascending = !column.ascending;

			ArrayList rows = new ArrayList();
			foreach (ListViewItem item in lvRules.Items)
				rows.Add(new SortWrapper(item, e.Column));
			if (column.TextAlign == HorizontalAlignment.Right)
				rows.Sort(new SortWrapper.SortComparer2(column.ascending));
			else
				rows.Sort(new SortWrapper.SortComparer(column.ascending));

			lvRules.BeginUpdate();
			lvRules.Items.Clear();
			foreach (SortWrapper row in rows)
				lvRules.Items.Add(row.sortItem);
			lvRules.EndUpdate();
		}
	}
}
