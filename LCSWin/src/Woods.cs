/*
 * Runs a wrapping grid world in which a ZCS or XCS learner, chosen by cfs, walks toward food. The
 * grid is read from a text file into env, where 0 is an obstacle, 1 a free cell, 2 the agent and 3
 * food. Each StepInto packs the eight neighbours into a 16-bit state, lets the active system pick
 * one of eight moves, moves if the target is not an obstacle and rewards 1000 on food or 0
 * otherwise. FindFood repeats steps until food is reached, and Reset then restores the food and
 * drops the agent on a random free cell.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Classifier_System;

namespace LCSWin
{
	/// <summary>
	/// Summary description for Woods.
	/// </summary>
	public class Woods
	{
		private ZCSClassifierSystem zcs;
		private XCSClassifierSystem xcs;
		/// <summary>
		/// Indexed [row, column]; posx is the row and posy the column of the agent.
		/// </summary>
		private int[,] env;
		private int posx, posy;
		private bool found;
		private int iterationZCS, iterationXCS;
		private CFS cfs;


		public Woods()
		{
			found = false;
			ZCSParameters.CondSize = 16;
			ZCSParameters.ActSize = 3;
			XCSParameters.ConditionSize = 16;
			XCSParameters.ActionSize = 3;
			// These statics are shared with MuxProblem, so they are set before the systems are
			// constructed here.
			XCSParameters.pExplore = 0.05;
			XCSParameters.N = 2000;
			XCSParameters.TauMinMatchSetActions = 8;
			iterationZCS = 0;
			iterationXCS = 0;
			zcs = new ZCSClassifierSystem();
			xcs = new XCSClassifierSystem();
			cfs = CFS.ZCS;
			CreateNewEnvironment();
		}


        public Woods(String file)
        {
            found = false;
            ZCSParameters.CondSize = 16;
            ZCSParameters.ActSize = 3;
            XCSParameters.ConditionSize = 16;
            XCSParameters.ActionSize = 3;
            XCSParameters.pExplore = 0.05;
            XCSParameters.N = 2000;
            XCSParameters.TauMinMatchSetActions = 8;
            iterationZCS = 0;
            iterationXCS = 0;
            zcs = new ZCSClassifierSystem();
            xcs = new XCSClassifierSystem();
            cfs = CFS.ZCS;
            CreateNewEnvironment(file);
        }



		public CFS CurrentCFS
		{
			get {return cfs;}
			set {cfs = value;}
		}


		public bool Found
		{
			get {return found;}
		}


		public int PosX
		{
			get {return posx;}
		}


		public int PosY
		{
			get {return posy;}
		}


		public int SystemTime
		{
			get {return (cfs == CFS.ZCS ? iterationZCS : iterationXCS);}
		}


		public string GetClassifierInfo
		{
			get {return (cfs == CFS.ZCS ? zcs.GetClassifierInfo : xcs.GetClassifierInfo);}
		}


		public string GetGAInfo
		{
			get {return (cfs == CFS.ZCS ? zcs.GetGAInfo : xcs.GetGAInfo);}
		}


		public int[,] Environment
		{
			get
			{
				// Returns a copy, so callers cannot change the grid the agent moves in.
				int[,] environ = new int[env.GetLength(0),env.GetLength(1)];
				
				for (int i = 0; i < env.GetLength(0); i++)
					for (int j = 0; j < env.GetLength(1); j++)
						environ[i,j] = env[i,j];

				return environ;
			}
		}


		private void BuildEnvironment(StreamReader sr)
		{
			int rows = 0, cols = 0;
			string current = null;

			// First pass: all lines are joined with a newline after each, rows counts them and
			// cols becomes the longest line length.
			while (!sr.EndOfStream)
			{
				current += sr.ReadLine();
				current += '\n';
				rows++;
				int i;
				// Scans back from the character before the new newline to the previous one; for
				// the text ab newline cde newline (length 7) i stops at 2, giving 7-2-2 = 3
				// characters.
				for (i = current.Length-2; ((i >= 0)&&(current[i] != '\n')); i--);
				if ((current.Length-2-i) > cols) cols = current.Length-2-i;
			}

			env = new int[rows,cols];
			// Characters other than '.', 'o', 'H' and newline leave their cell at 0, an obstacle.
			env.Initialize();

			// The rows and cols checks come first, so an empty file is neither read nor divided by.
			// A newline takes no grid cell and moves j to the start of the next row, so a short
			// line leaves the rest of its row at 0.
			for (int i = 0, j = 0, row = 0; ((rows != 0)&&(cols != 0)&&(i < current.Length)); i++, j++)
				if (current[i] == '.') env[j/cols,j%cols] = 1;
				else if (current[i] == 'o') env[j/cols,j%cols] = 0;
				else if (current[i] == 'H') env[j/cols,j%cols] = 3;
				else if (current[i] == '\n') j = ++row*cols - 1;
			
			// An empty file leaves no cell to start on, so the default grid is loaded instead.
			if (env.Length == 0) CreateNewEnvironment();
			else DeterminePos();
		}


		/// <summary>
		/// Repeats StepInto until the food is reached, then calls Reset and returns the number of
		/// steps taken, counting the last.
		/// </summary>
		public int FindFood()
		{
			int steps = 0;

			while(true)
			{
				steps++;
				if (StepInto())
				{
					Reset();
					return steps;
				}
			}
		}


		public bool StepInto()
		{
			if (cfs == CFS.ZCS) iterationZCS++;
			else iterationXCS++;

			int rows = env.GetLength(0), cols = env.GetLength(1);
			ulong state = State();
			ulong action = (cfs == CFS.ZCS ? zcs.DetermineAction(state) : xcs.DetermineAction(state, false));
			// The agent's cell becomes free again before the move; after it the new cell is marked
			// 2.
			env[posx,posy] = 1;

			// Actions 0 to 7 go clockwise from row-1 (0 up, 2 right, 4 down, 6 left, odd ones
			// diagonal), wrapping at the edges; a move into an obstacle or any other action value
			// leaves the agent in place and still earns the 0 reward.
			if ((action == 0)&&(env[(posx+rows-1)%rows,posy] != 0)) posx = (posx+rows-1)%rows;
			else if ((action == 1)&&(env[(posx+rows-1)%rows,(posy+1)%cols] != 0)) {posx = (posx+rows-1)%rows; posy = (posy+1)%cols;}
			else if ((action == 2)&&(env[posx,(posy+1)%cols] != 0)) posy = (posy+1)%cols;
			else if ((action == 3)&&(env[(posx+1)%rows,(posy+1)%cols] != 0)) {posx = (posx+1)%rows; posy = (posy+1)%cols;}
			else if ((action == 4)&&(env[(posx+1)%rows,posy] != 0)) posx = (posx+1)%rows;
			else if ((action == 5)&&(env[(posx+1)%rows,(posy+cols-1)%cols] != 0)) {posx = (posx+1)%rows; posy = (posy+cols-1)%cols;}
			else if ((action == 6)&&(env[posx,(posy+cols-1)%cols] != 0)) posy = (posy+cols-1)%cols;
			else if ((action == 7)&&(env[(posx+rows-1)%rows,(posy+cols-1)%cols] != 0)) {posx = (posx+rows-1)%rows; posy = (posy+cols-1)%cols;}

			if (env[posx,posy] == 3)
			{
				found = true;
				if (cfs == CFS.ZCS) zcs.ReceiveReward(1000.0, 1);
				else xcs.RecieveReward(1000.0, 1, true);
				// Marking the cell 2 hides the food; Reset writes 3 back at this cell.
				env[posx,posy] = 2;
				return true;
			}
			else
			{
				if (cfs == CFS.ZCS) zcs.ReceiveReward(0.0, 1);
				else xcs.RecieveReward(0.0, 1, false);
				env[posx,posy] = 2;
				return false;
			}
		}


		private ulong State()
		{
			ulong perception = 0;
			ulong cell = 0;
			int rows = env.GetLength(0), cols = env.GetLength(1);

			// The neighbours are read in action order, each value in 2 bits, from up (highest
			// bits) to up-left (lowest); with food above and all else free the state is 0xD555.
			cell = (ulong)env[(posx+rows-1)%rows,posy];
			perception = (perception|cell)<<2;
			cell = (ulong)env[(posx+rows-1)%rows,(posy+1)%cols];
			perception = (perception|cell)<<2;
			cell = (ulong)env[posx,(posy+1)%(cols)];
			perception = (perception|cell)<<2;
			cell = (ulong)env[(posx+1)%(rows),(posy+1)%cols];
			perception = (perception|cell)<<2;
			cell = (ulong)env[(posx+1)%(rows),posy];
			perception = (perception|cell)<<2;
			cell = (ulong)env[(posx+1)%(rows),(posy+cols-1)%cols];
			perception = (perception|cell)<<2;
			cell = (ulong)env[posx,(posy+cols-1)%cols];
			perception = (perception|cell)<<2;
			cell = (ulong)env[(posx+rows-1)%rows,(posy+cols-1)%cols];
			perception = (perception|cell);

			return perception;
		}


		/// <summary>
		/// Expects the agent to stand on the food cell, writes 3 back there and chooses a new
		/// start; only a ZCS is reset.
		/// </summary>
		public void Reset()
		{
			env[posx,posy] = 3;
			DeterminePos();
			env[posx,posy] = 2;
			found = false;
			if (cfs == CFS.ZCS) zcs.Reset(1);
		}


		public void CreateNewSystem()
		{
			if (cfs == CFS.ZCS)
			{
				// The sizes (and for XCS the minimum number of actions in a match set) are restored
				// because MuxProblem may have changed the shared statics.
				ZCSParameters.CondSize = 16;
				ZCSParameters.ActSize = 3;
				zcs = new ZCSClassifierSystem();
				iterationZCS = 0;
			}
			else
			{
				XCSParameters.ConditionSize = 16;
				XCSParameters.ActionSize = 3;
				XCSParameters.TauMinMatchSetActions = 8;
				xcs = new XCSClassifierSystem();
				iterationXCS = 0;
			}
		}


        public void CreateNewEnvironment(string file)
        {
            StreamReader sr;
            try
            {
                sr = new StreamReader(file);
            }
            catch (Exception)
            {
                // If the named file cannot be opened, woods1.txt from the working directory is
                // read instead.
                sr = new StreamReader("woods1.txt"); 
            }
            BuildEnvironment(sr);
            sr.Close();
        }


        public void CreateNewEnvironment()
		{
            StreamReader sr = new StreamReader("woods1.txt"); 
			BuildEnvironment(sr);
			sr.Close();
		}


		private void DeterminePos()
		{
			// The row and the column are drawn again until they hit a free (1) cell.
			do
			{
				// Needs at least one cell equal to 1, or the loop keeps drawing.
				posx = ZCSParameters.rand.Next(env.GetLength(0));
				posy = ZCSParameters.rand.Next(env.GetLength(1));
			} while (env[posx,posy] != 1);
			
			env[posx,posy] = 2;
		}
	}
}
