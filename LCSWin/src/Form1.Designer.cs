namespace LCSWin
{
	partial class Form1
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.grpProblem = new System.Windows.Forms.GroupBox();
			this.rbWoods = new System.Windows.Forms.RadioButton();
			this.rbMux6 = new System.Windows.Forms.RadioButton();
			this.rbMux11 = new System.Windows.Forms.RadioButton();
			this.grpSystem = new System.Windows.Forms.GroupBox();
			this.rbZCS = new System.Windows.Forms.RadioButton();
			this.rbXCS = new System.Windows.Forms.RadioButton();
			this.btnStep = new System.Windows.Forms.Button();
			this.btnFindFood = new System.Windows.Forms.Button();
			this.lblCount = new System.Windows.Forms.Label();
			this.txtCount = new System.Windows.Forms.TextBox();
			this.btnRun = new System.Windows.Forms.Button();
			this.btnNewSystem = new System.Windows.Forms.Button();
			this.btnLoadEnvironment = new System.Windows.Forms.Button();
			this.lblGrid = new System.Windows.Forms.Label();
			this.lblTime = new System.Windows.Forms.Label();
			this.lblState = new System.Windows.Forms.Label();
			this.lblResult = new System.Windows.Forms.Label();
			this.lvRules = new System.Windows.Forms.ListView();
			this.lblGAInfo = new System.Windows.Forms.Label();
			this.txtGAInfo = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.grpProblem.SuspendLayout();
			this.grpSystem.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpProblem
			// 
			this.grpProblem.Controls.Add(this.rbWoods);
			this.grpProblem.Controls.Add(this.rbMux6);
			this.grpProblem.Controls.Add(this.rbMux11);
			this.grpProblem.Location = new System.Drawing.Point(8, 8);
			this.grpProblem.Name = "grpProblem";
			this.grpProblem.Size = new System.Drawing.Size(150, 100);
			this.grpProblem.TabStop = false;
			this.grpProblem.Text = "Problem";
			// 
			// rbWoods
			// 
			this.rbWoods.Checked = true;
			this.rbWoods.Location = new System.Drawing.Point(10, 20);
			this.rbWoods.Name = "rbWoods";
			this.rbWoods.Size = new System.Drawing.Size(130, 22);
			this.rbWoods.Text = "Woods";
			this.rbWoods.CheckedChanged += new System.EventHandler(this.rbProblem_CheckedChanged);
			// 
			// rbMux6
			// 
			this.rbMux6.Location = new System.Drawing.Point(10, 45);
			this.rbMux6.Name = "rbMux6";
			this.rbMux6.Size = new System.Drawing.Size(130, 22);
			this.rbMux6.Text = "Mux6";
			this.rbMux6.CheckedChanged += new System.EventHandler(this.rbProblem_CheckedChanged);
			// 
			// rbMux11
			// 
			this.rbMux11.Location = new System.Drawing.Point(10, 70);
			this.rbMux11.Name = "rbMux11";
			this.rbMux11.Size = new System.Drawing.Size(130, 22);
			this.rbMux11.Text = "Mux11";
			this.rbMux11.CheckedChanged += new System.EventHandler(this.rbProblem_CheckedChanged);
			// 
			// grpSystem
			// 
			this.grpSystem.Controls.Add(this.rbZCS);
			this.grpSystem.Controls.Add(this.rbXCS);
			this.grpSystem.Location = new System.Drawing.Point(8, 114);
			this.grpSystem.Name = "grpSystem";
			this.grpSystem.Size = new System.Drawing.Size(150, 75);
			this.grpSystem.TabStop = false;
			this.grpSystem.Text = "Klasifikator sustav";
			// 
			// rbZCS
			// 
			this.rbZCS.Checked = true;
			this.rbZCS.Location = new System.Drawing.Point(10, 20);
			this.rbZCS.Name = "rbZCS";
			this.rbZCS.Size = new System.Drawing.Size(130, 22);
			this.rbZCS.Text = "ZCS";
			this.rbZCS.CheckedChanged += new System.EventHandler(this.rbProblem_CheckedChanged);
			// 
			// rbXCS
			// 
			this.rbXCS.Location = new System.Drawing.Point(10, 45);
			this.rbXCS.Name = "rbXCS";
			this.rbXCS.Size = new System.Drawing.Size(130, 22);
			this.rbXCS.Text = "XCS";
			this.rbXCS.CheckedChanged += new System.EventHandler(this.rbProblem_CheckedChanged);
			// 
			// btnStep
			// 
			this.btnStep.Location = new System.Drawing.Point(170, 12);
			this.btnStep.Name = "btnStep";
			this.btnStep.Size = new System.Drawing.Size(150, 26);
			this.btnStep.Text = "Korak";
			this.btnStep.Click += new System.EventHandler(this.btnStep_Click);
			// 
			// btnFindFood
			// 
			this.btnFindFood.Location = new System.Drawing.Point(170, 42);
			this.btnFindFood.Name = "btnFindFood";
			this.btnFindFood.Size = new System.Drawing.Size(150, 26);
			this.btnFindFood.Text = "Pronadji hranu";
			this.btnFindFood.Click += new System.EventHandler(this.btnFindFood_Click);
			// 
			// lblCount
			// 
			this.lblCount.Location = new System.Drawing.Point(170, 76);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(100, 20);
			this.lblCount.Text = "Broj ponavljanja:";
			// 
			// txtCount
			// 
			this.txtCount.Location = new System.Drawing.Point(272, 74);
			this.txtCount.Name = "txtCount";
			this.txtCount.Size = new System.Drawing.Size(48, 20);
			this.txtCount.Text = "100";
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(170, 100);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(150, 26);
			this.btnRun.Text = "Pokreni";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// btnNewSystem
			// 
			this.btnNewSystem.Location = new System.Drawing.Point(170, 130);
			this.btnNewSystem.Name = "btnNewSystem";
			this.btnNewSystem.Size = new System.Drawing.Size(150, 26);
			this.btnNewSystem.Text = "Novi sustav";
			this.btnNewSystem.Click += new System.EventHandler(this.btnNewSystem_Click);
			// 
			// btnLoadEnvironment
			// 
			this.btnLoadEnvironment.Location = new System.Drawing.Point(170, 160);
			this.btnLoadEnvironment.Name = "btnLoadEnvironment";
			this.btnLoadEnvironment.Size = new System.Drawing.Size(150, 26);
			this.btnLoadEnvironment.Text = "Zadaj vlastitu okolinu";
			this.btnLoadEnvironment.Click += new System.EventHandler(this.btnLoadEnvironment_Click);
			// 
			// lblGrid
			// 
			this.lblGrid.AutoSize = true;
			this.lblGrid.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Bold);
			this.lblGrid.Location = new System.Drawing.Point(340, 12);
			this.lblGrid.Name = "lblGrid";
			// 
			// lblTime
			// 
			this.lblTime.Location = new System.Drawing.Point(560, 12);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(300, 20);
			// 
			// lblState
			// 
			this.lblState.Location = new System.Drawing.Point(560, 36);
			this.lblState.Name = "lblState";
			this.lblState.Size = new System.Drawing.Size(300, 20);
			// 
			// lblResult
			// 
			this.lblResult.Location = new System.Drawing.Point(560, 60);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(300, 40);
			// 
			// lvRules
			// 
			this.lvRules.FullRowSelect = true;
			this.lvRules.GridLines = true;
			this.lvRules.Location = new System.Drawing.Point(8, 200);
			this.lvRules.Name = "lvRules";
			this.lvRules.Size = new System.Drawing.Size(860, 260);
			this.lvRules.View = System.Windows.Forms.View.Details;
			this.lvRules.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvRules_ColumnClick);
			// 
			// lblGAInfo
			// 
			this.lblGAInfo.Location = new System.Drawing.Point(8, 468);
			this.lblGAInfo.Name = "lblGAInfo";
			this.lblGAInfo.Size = new System.Drawing.Size(300, 18);
			this.lblGAInfo.Text = "Zadnje izvodjenje GA-a:";
			// 
			// txtGAInfo
			// 
			this.txtGAInfo.Location = new System.Drawing.Point(8, 488);
			this.txtGAInfo.Multiline = true;
			this.txtGAInfo.Name = "txtGAInfo";
			this.txtGAInfo.ReadOnly = true;
			this.txtGAInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtGAInfo.Size = new System.Drawing.Size(860, 120);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Okolina (*.txt)|*.txt|Sve datoteke (*.*)|*.*";
			// 
			// Form1
			// 
			this.ClientSize = new System.Drawing.Size(876, 616);
			this.Controls.Add(this.grpProblem);
			this.Controls.Add(this.grpSystem);
			this.Controls.Add(this.btnStep);
			this.Controls.Add(this.btnFindFood);
			this.Controls.Add(this.lblCount);
			this.Controls.Add(this.txtCount);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.btnNewSystem);
			this.Controls.Add(this.btnLoadEnvironment);
			this.Controls.Add(this.lblGrid);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.lblState);
			this.Controls.Add(this.lblResult);
			this.Controls.Add(this.lvRules);
			this.Controls.Add(this.lblGAInfo);
			this.Controls.Add(this.txtGAInfo);
			this.Name = "Form1";
			this.Text = "LCS";
			this.grpProblem.ResumeLayout(false);
			this.grpSystem.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.GroupBox grpProblem;
		private System.Windows.Forms.RadioButton rbWoods;
		private System.Windows.Forms.RadioButton rbMux6;
		private System.Windows.Forms.RadioButton rbMux11;
		private System.Windows.Forms.GroupBox grpSystem;
		private System.Windows.Forms.RadioButton rbZCS;
		private System.Windows.Forms.RadioButton rbXCS;
		private System.Windows.Forms.Button btnStep;
		private System.Windows.Forms.Button btnFindFood;
		private System.Windows.Forms.Label lblCount;
		private System.Windows.Forms.TextBox txtCount;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.Button btnNewSystem;
		private System.Windows.Forms.Button btnLoadEnvironment;
		private System.Windows.Forms.Label lblGrid;
		private System.Windows.Forms.Label lblTime;
		private System.Windows.Forms.Label lblState;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.ListView lvRules;
		private System.Windows.Forms.Label lblGAInfo;
		private System.Windows.Forms.TextBox txtGAInfo;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
	}
}
