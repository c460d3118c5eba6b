/*
 * Poses the 6- or 11-bit multiplexer as a one-step task to an XCS or a ZCS learner, chosen by cfs.
 * Each StepInto draws a random bit string, works out the correct bit, takes the active system's
 * action and rewards 1000 when right and 0 when wrong. Sizes live in static XCSParameters and
 * ZCSParameters fields that Woods also writes, so a SetMUX call must come before CreateNewXCS or
 * CreateNewZCS.
 */
using Classifier_System;

namespace LCSWin
{
	/// <summary>
	/// Summary description for MuxProblem.
	/// </summary>
	public class MuxProblem
	{
		private XCSClassifierSystem xcs;
		private ZCSClassifierSystem zcs;
		private int iterationXCS;
		private int iterationZCS;
		/// <summary>
		/// countXCS and countTotalXCS only count XCS steps where Explored is false, so their ratio
		/// is the hit rate outside exploration; countZCS counts every correct ZCS answer.
		/// </summary>
		public int countXCS;
		public int countZCS;
		public int countTotalXCS;
		private int currAction;
		private int currState;
		private CFS cfs;

		public MuxProblem ()
		{
			countTotalXCS = countZCS = countXCS = 0;
			XCSParameters.ConditionSize = 6;
			XCSParameters.ActionSize = 1;
			ZCSParameters.CondSize = 6;
			ZCSParameters.ActSize = 1;
			xcs = new XCSClassifierSystem ();
			zcs = new ZCSClassifierSystem ();
			cfs = CFS.XCS;
			iterationXCS = 0;
			iterationZCS = 0;
		}

		public CFS CurrentCFS
		{
			get {return cfs;}
			set {cfs = value;}
		}


		public int GetSystemTime
		{
			get {return (cfs == CFS.XCS) ? iterationXCS : iterationZCS;}
		}


		public int GetSystemAction
		{
			get {return currAction;}
		}


		public string GetSystemState
		{
			get
			{
				string ret = "";
				int len = (cfs == CFS.XCS) ? XCSParameters.ConditionSize : ZCSParameters.CondSize;
				// Writes the bits most significant first; with currState 5 and length 6 the string
				// is 000101.
				for (int i = len-1; i >= 0; i--)
					ret += ((currState>>i)&1);
				return ret;
			}
		}


		public string GetClassifierInfo
		{
			get {return (cfs == CFS.XCS) ? xcs.GetClassifierInfo : zcs.GetClassifierInfo;}
		}


		public string GetGAInfo
		{
			get {return (cfs == CFS.XCS) ? xcs.GetGAInfo : zcs.GetGAInfo;}
		}


		public void StepInto()
		{
			if (cfs == CFS.XCS) NextXCSIteration();
			else NextZCSIteration();
		}


		private void NextXCSIteration()
		{
			iterationXCS++;
			int state, correct, action;

			state = State();
			correct = Correct(state);
			action = (int)xcs.DetermineAction((ulong)state, true);
			currAction = action;
			if (!xcs.Explored) countTotalXCS++;
			if (action == correct)
			{
				xcs.RecieveReward(1000.0, 1, true);
				if (!xcs.Explored) countXCS++;
			}
			else xcs.RecieveReward(0.0, 1, true);

		}


		private void NextZCSIteration()
		{
			iterationZCS++;
			int state, correct, action;

			state = State();
			correct = Correct(state);
			action = (int)zcs.DetermineAction((ulong)state);
			currAction = action;
			if (action == correct)
			{
				zcs.ReceiveReward(1000.0, 1);
				countZCS++;
			}
			else zcs.ReceiveReward(0.0, 1);
			// Each drawn string gets its action, its reward and then Reset(1) before the next one.
			zcs.Reset(1);
		}


		private int State()
		{
			int state = 0;
			int len = (cfs == CFS.XCS) ? XCSParameters.ConditionSize : ZCSParameters.CondSize;

			// The loop shifts bit from 1 until it equals 1<<len, so exactly len low bits are each
			// set with chance 0.5; for len 6 these are 1 through 32.
			for (int bit = 1; ((bit^(1<<len))!=0); bit <<= 1)
				if (ZCSParameters.rand.NextDouble() < 0.5) state |= bit;

			currState = state;
			return state;
		}


		private int Correct(int state)
		{
			int correct = 0;
			// Sizes other than 11 use 4. The bits above that shift form the address that picks one
			// of the lower bits: for 6 bits, state 37 (100101) gives address 37>>4 = 2 and answer
			// (37>>2)&1 = 1.
			int bits = (cfs == CFS.XCS) ? ((XCSParameters.ConditionSize == 11) ? 8 : 4) : ((ZCSParameters.CondSize == 11) ? 8 : 4);
			correct = state>>bits;
			correct = (state>>correct)&1;

			return correct;
		}


		/// <summary>
		/// Only the static sizes, the minimum number of actions in a match set (Woods sets 8 of
		/// them, the multiplexer has 2) and cfs change here; CreateNewXCS builds a system for them.
		/// </summary>
		public void SetMUX6XCS()
		{
			XCSParameters.ConditionSize = 6;
			XCSParameters.ActionSize = 1;
			XCSParameters.TauMinMatchSetActions = 2;
			cfs = CFS.XCS;
		}


		public void SetMUX11XCS()
		{
			XCSParameters.ConditionSize = 11;
			XCSParameters.ActionSize = 1;
			XCSParameters.TauMinMatchSetActions = 2;
			cfs = CFS.XCS;
		}


		public void SetMUX6ZCS()
		{
			ZCSParameters.CondSize = 6;
			ZCSParameters.ActSize = 1;
			cfs = CFS.ZCS;
		}


		public void SetMUX11ZCS()
		{
			ZCSParameters.CondSize = 11;
			ZCSParameters.ActSize = 1;
			cfs = CFS.ZCS;
		}


		/// <summary>
		/// Zeroes only the XCS counters and iteration number; the ZCS ones stay.
		/// </summary>
		public void CreateNewXCS()
		{
			iterationXCS = 0;
			countTotalXCS = countXCS = 0;
			xcs = new XCSClassifierSystem();
		}


		public void CreateNewZCS()
		{
			iterationZCS = 0;
			countZCS = 0;
			zcs = new ZCSClassifierSystem();
		}
	}
}
