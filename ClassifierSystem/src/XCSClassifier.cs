namespace Classifier_System 
{
    using System;

    /// <summary>
    /// This class defines the internal represenation of a classifier rule.
    /// </summary>
    /// <remarks>
    /// This class defines the internal represenation of a classifier rule
    /// used in the XCS framework. Every classifier rule consists of an Action/Condition
    /// pair as well as the payoff, prediction error and fitness of the this rule <c>XCSClassifier</c>.
    /// A classifier rule is a matchset member if the bit <c>InMatchSet</c> is set. It is in an action set
    /// if <c>InActionSet</c> is set.
    /// </remarks>
    public class XCSClassifier {

        /// <summary>
        /// Action/Condition pair
        /// </summary>
        ulong condition, wildcardMask;
        ulong action;

        /// <summary>
        /// Classifier's internal parameters
        /// </summary>
        double payofPrediction;
        double error;
        double fitness;
        int experience;
        int timestamp;
        double actionSetSize;
        int numerosity;

        /// <summary>
        /// Flags for the classifier rule.
        /// </summary>
        /// <remarks>
        /// This member contains all the different state flags for this classifier rule.
        /// Every bit stands for one state flag in the following sequence
        /// as the following table shows:
        ///  bit  | flag name
        /// ------+-------------------
        ///  0    | MatchSet
        ///  1    | ActionSet
        ///  2    | PrevActionSet User 1
        ///  3    | PrevActionSet User 2
        ///     .        .
        ///     .        .
        /// 21    | PrevActionSet User 20
        /// </remarks>
        int flags;

        public XCSClassifier()
        {
            // construct random initial condition
            this.condition = this.action = this.wildcardMask = 0x0;

			experience = timestamp = 0;
			actionSetSize = 0;

            // The loop runs ConditionSize times, once per condition bit; the wildcard bit is drawn
            // independently of the value bit.
            for (ulong index = 0x1; (index ^ (0x1UL << XCSParameters.ConditionSize)) != 0x0; index <<= 1)
            {
                if (XCSParameters.rand.NextDouble() < 0.5)
                    this.condition |= index;

                // set wildcardMask as well
                if (XCSParameters.rand.NextDouble() < XCSParameters.WildCardProb)
                    this.wildcardMask |= index;
            }

            // construct random initial action
            for (ulong index = 0x1; (index ^ (0x1UL << XCSParameters.ActionSize)) != 0x0; index <<= 1)
            {
                if (XCSParameters.rand.NextDouble() < 0.5)
                    this.action |= index;
            }

            this.payofPrediction = XCSParameters.pInit;
            this.error = XCSParameters.epsInit;
            this.fitness = XCSParameters.FInit;
            this.numerosity = 1;

            this.flags = 0;
        }

		/// <summary>
		/// Constructs a classifier from the given parts.
		/// </summary>
		/// <param name="_cond">condition</param>
		/// <param name="_wild">wildcard mask</param>
		/// <param name="_action">action</param>
		/// <param name="_fitness">fitness</param>
		/// <param name="_error">prediction error</param>
		/// <param name="_payoff">payoff</param>
		public XCSClassifier(ulong _cond, 
							 ulong _wild, 
							 ulong _action, 
							 double _fitness, 
							 double _error, 
							 double _payoff)
		{
			this.condition = _cond;
			this.action = _action;
			this.wildcardMask = _wild;
			this.fitness = _fitness;
			this.error = _error;
			this.payofPrediction = _payoff;
			this.numerosity = 1;
			this.actionSetSize = 1.0;
			this.experience = 0;
			this.flags      = 0;
			this.InMatchSet = false;
			this.InActionSet = false;
			this.timestamp = 0;
		}

        /// <summary>
        /// The covering constructor. The wildcards passed in are masked to the condition width,
        /// then each bit may become a wildcard again with WildCardProb, so covering applies that
        /// chance twice.
        /// </summary>
        public XCSClassifier(ulong _condition, 
							 ulong _wildcardMask, 
							 ref bool [] presentActions, 
							 ref ulong chosenAction,
							 int time)
        {
            // install condition and wildcard mask
            ulong tmp = 0;
            tmp = ~(~tmp << XCSParameters.ConditionSize);
            this.condition = _condition & tmp;
            this.wildcardMask = _wildcardMask & tmp;

            // add some random wildcards
            for (ulong index = 0x1; (index ^ (0x1UL << XCSParameters.ConditionSize)) != 0x0; index <<= 1)
            {
                if (XCSParameters.rand.NextDouble() < XCSParameters.WildCardProb)
                    this.wildcardMask |= index;
            }

            this.payofPrediction = XCSParameters.pInit;
            this.error = XCSParameters.epsInit;
            this.fitness = XCSParameters.FInit;

            // construct random action
            // first count the actions that are not yet present
            int nrOfActions = 0;
            // presentActions needs 2^ActionSize entries; true marks an action already in the match
            // set.
            for (int i = 0; i < (0x1 << XCSParameters.ActionSize); i++)
            {
                if (presentActions[i] == false)
                    nrOfActions++;
            }

            // chose randomly from the missing actions
            int choice = XCSParameters.rand.Next(nrOfActions);
            // Starting at -1 makes the counter the zero-based rank of each missing action, which
            // is compared with choice. Example: present = {T,F,T,F} and choice 1 gives action 3.
            nrOfActions = -1;

            for (int i = 0; i < (0x1 << XCSParameters.ActionSize); i++)
            {
                if (presentActions[i] == false)
                {
                    nrOfActions++;
                    if (nrOfActions == choice)
                        this.action = (ulong)i;
                }
            }
            tmp = 0;
            tmp = ~(~tmp << XCSParameters.ActionSize);
            this.action = this.action & tmp;

            this.experience = 0;
			this.timestamp = time;
            // The action set size estimate starts at 1, as for GA offspring, so that a rule that
            // never joins an action set still has a deletion vote.
            this.ActionSetSize = 1;
            this.numerosity = 1;

            this.flags = 0;
            this.InMatchSet = true;
            this.InActionSet = true;
            chosenAction = this.action;
        }

        #region Helper Methods
        public ulong cntbits(ulong x)
        {
            // Counts the set bits by recursion, one level per significant bit, at most 64.
            return x == 0 ? 0 : cntbits(x >> 1) + (x & 1);
        }

        public bool isSet(ulong x, int i)
        {
            x = x >> i;
            if ((x & 0x1) == 0)
                return false;
            else
                return true;
        }
        #endregion 
        
        #region Subsumption

        /// <summary>
        /// Only a rule that has more than TauSub experience and an error below Eps0 may subsume
        /// others.
        /// </summary>
        public bool couldSubsume()
        {
            if (this.experience > XCSParameters.TauSub)
            {
                if (error < XCSParameters.Eps0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True only if this rule has strictly more wildcards and C cares about every bit this
        /// rule cares about, with the same value.
        /// </summary>
        public bool isMoreGeneral(XCSClassifier C)
        {
            ulong sizea = cntbits(this.wildcardMask);
            ulong sizeb = cntbits(C.wildcardMask);

            if (sizea <= sizeb)
                return false;

            for (int i = 0; i < XCSParameters.ConditionSize; i++)
            {
                if (this.isSet(wildcardMask, i) == false)
                {
                    if (C.isSet(C.wildcardMask, i) || this.isSet(this.condition, i) != this.isSet(C.condition, i))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Return true if this classifier subsumes classifier C
        /// </summary>
        public bool doesSubsume(XCSClassifier C)
        {
            // Subsumption needs the same action, enough experience and accuracy, and a strictly
            // more general condition.
            if (this.action == C.action)
            {
                if (this.couldSubsume())
                {
                    if (this.isMoreGeneral(C))
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region State Flags Properties/Functions
        /// <summary>
        /// Getter/Setter for the state MatchSet.
        /// </summary>
        /// <value>the state MatchSet</value>
        /// <example>
        /// This example performs a state flag transition:
        /// <code>
        /// XCSClassifier clf = new XCSClassifier();
        /// 
        /// // set state MatchSet
        /// clf.InMatchSet = true;
        /// </code>
        /// </example>
        public bool InMatchSet
        {
            get { return ((flags & 0x1) == 0x1) ? true : false; }
            set { flags = value ? flags |= 0x1 : flags &= ~0x1; }
        }

        /// <summary>
        /// Getter/ setter for the state ActionSet.
        /// </summary>
        /// <value>the state ActionSet</value>
        public bool InActionSet
        {
            get { return ((flags & 0x2) == 0x2) ? true : false; }
            set { flags = value ? flags |= 0x2 : flags &= ~0x2; }
        }

        /// <summary>
        /// Returns the state of the PrevActionSet for user i.
        /// </summary>
        /// <param name="user">User index</param>
        /// <returns><c>true</c> if PrevActionSet is set for user i</returns>
        public bool GetPrevActionSet(int user)
        {
            if ((user < 1) || (user > 20)) throw new System.ArgumentOutOfRangeException();

            // User u is stored at bit u + 1, so users 1..20 use bits 2..21.
            return ((flags & (0x1 << (user + 1))) != 0x0) ? true : false;
        }

        /// <summary>
        /// Sets the state PrevActionSet.
        /// </summary>
        /// <param name="user">Index of the agent in the multi-agent system</param>
        public void SetPrevActionSet(bool value, int user)
        {
            if ((user < 1) || (user > 20)) throw new System.ArgumentOutOfRangeException();

            flags = value ? flags |= (0x1 << (user + 1)) : flags &= ~(0x1 << (user + 1));
        }
        #endregion

        public bool ConditionMatch(ulong state)
        {
            return ((condition | wildcardMask) == (state | wildcardMask));
        }

        /// <summary>
        /// Returns if the classifier cindition is equal
        /// to the conditions of the population in the parameter.
        /// </summary>
        /// <param name="_condition">conditions of population</param>
        /// <param name="_wildcardMask">wildcard mask of population</param>
        /// <returns></returns>
        public bool ConditionEquals(ulong _condition, ulong _wildcardMask)
        {
            // Equality needs the same wildcard mask; values under wildcards are ignored, so 1#0
            // equals 1#0 whatever the hidden bit holds.
            if (this.wildcardMask != _wildcardMask)
                return false;

            ulong target = condition & ~wildcardMask;
            ulong cmpstate = _condition & ~_wildcardMask;

            if (target != cmpstate)
                return false;
            else
                return true;
        }

        public void Mutate()
        {
            // The mutation scheme matches ZCSClassifier.Mutate, but the rate is Mi.
            for (ulong index = 0x1; (index ^ (0x1UL << XCSParameters.ConditionSize)) != 0x0; index <<= 1)
            {
                if (XCSParameters.rand.NextDouble() < XCSParameters.Mi)
                {
                    // if the wildcard bit is set it becomes zero and if zero it becomes 
                    // randomly 0 or 1
                    if ((wildcardMask & index) != 0x0)
                    {
                        condition ^= (ulong)(XCSParameters.rand.Next(2)) * index;
                        wildcardMask ^= index;
                    }
                    else
                    {
                        condition ^= index;
                        wildcardMask ^= (ulong)(XCSParameters.rand.Next(2)) * index;
                    }
                }
            }
            for (ulong index = 0x1; (index ^ (0x1UL << XCSParameters.ActionSize)) != 0x0; index <<= 1)
                action = (XCSParameters.rand.NextDouble() < XCSParameters.Mi) ? action ^ index : action;
        }

        /// <summary>
        /// Rekombines this and <c>parent2</c>
        /// </summary>
        /// <param name="parent2">other parent for rekombination</param>
        /// <remarks>
        /// <para>
        /// This methods builds a new XCS rule out of two XCS parent
        /// rules with using one-point cross-over. This means that the
        /// XCS rules are seperated at a single point (crosspoint)
        /// resulted in a higher part and a lower part. The child
        /// consists of the higher part of this rule and the lower
        /// part of the second parent.
        /// </para>
        /// <para>
        /// The crosspoint lies either within the condition or within
        /// the action of the XCS rules.
        /// </para>
        /// 	</remarks>
        public XCSClassifier Rekombine(XCSClassifier parent2)
        {
            ulong tmpCondition, tmpWildcard, tmpAction;

            if (parent2 == null)
                throw new System.ArgumentNullException();

            // currently we only implemented the case of 
            // crossing within condition and within
            // action. crossing over the border is not 
            // implemented yet.
            if (XCSParameters.CrossPoint < XCSParameters.ConditionSize)
            {

                ulong tmpMask = 0x0;
                // With ConditionSize 6 and CrossPoint 2, the mask keeps bits 5 and 4 from this
                // rule. Bits above the condition stay set in the mask, and this constructor does
                // not trim them.
                tmpMask = ~tmpMask << (XCSParameters.ConditionSize - XCSParameters.CrossPoint);

                tmpCondition = this.condition & tmpMask;
                tmpWildcard = this.wildcardMask & tmpMask;

                tmpCondition |= parent2.condition & ~tmpMask;
                tmpWildcard |= parent2.wildcardMask & ~tmpMask;

                // use Actions from parent 2
                tmpAction = parent2.action;
            }
            else
            {
                tmpCondition = condition;
                tmpWildcard = wildcardMask;

                ulong tmpMask = 0x0;
                // A cut inside the action: with sizes 6 and 2 and CrossPoint 7, this rule gives
                // the top action bit and parent2 gives the lowest.
                tmpMask = ~tmpMask << (XCSParameters.ConditionSize + XCSParameters.ActionSize - XCSParameters.CrossPoint);

                tmpAction = action & tmpMask;
                tmpAction |= parent2.action & ~tmpMask;
            }

            double tmpFitness, tmpError, tmpPayof;

            // The child takes the mean of both parents' fitness, error and prediction; numerosity,
            // experience and flags start fresh.
            tmpFitness = (fitness + parent2.fitness) / 2;
            tmpError = (error + parent2.error) / 2;
            tmpPayof = (payofPrediction + parent2.payofPrediction) / 2;

            return new XCSClassifier(tmpCondition, tmpWildcard, tmpAction, tmpFitness, tmpError, tmpPayof);
        }

        public static XCSClassifier operator +(XCSClassifier parent1, XCSClassifier parent2)
        {
            if (parent1 == null)
                throw new System.ArgumentNullException();

            return parent1.Rekombine(parent2);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>New XCS rule</returns>
        /// <remarks>
        /// This methods clones this XCS rule. The new rule gets the
        /// condition, wildcard mask, action, fitness, prediction error
        /// and payoff of this rule; all other parameters and the flags
        /// are reset.
        /// </remarks>
        public XCSClassifier Clone()
        {
            // This Clone returns XCSClassifier and does not implement ICloneable, unlike
            // ZCSClassifier.
            return new XCSClassifier(condition, wildcardMask, action, fitness, error, payofPrediction);
        }

        public override string ToString()
        {
            string str = "";

            for (int i = XCSParameters.ConditionSize - 1; i >= 0; i--)
            {
                if (((wildcardMask >> i) & 0x1) == 0x1)
                    str += "#";
                else
                    str += ((condition >> i) & 0x1);
            }
            str += " ";

            for (int i = XCSParameters.ActionSize - 1; i >= 0; i--)
                str += ((action >> i) & 0x1);
            str += " ";

            str = str + payofPrediction + " " + error + " " + fitness + " " +
                this.InMatchSet + " " + this.InActionSet + " " + fitness*payofPrediction;

            return str;
        }

        public string ConditionToBinary()
        {
            string txt = "";

            for (int i = XCSParameters.ConditionSize - 1; i >= 0; i--)
            {
                if (((wildcardMask >> i) & 0x1) == 0x1)
                    txt += "#";
                else
                    txt += ((condition >> i) & 0x1);
            }

            return txt;
        }

        public string ActionToBinary()
        {
            string txt = "";

            for (int i = XCSParameters.ActionSize - 1; i >= 0; i--)
                txt += ((action >> i) & 0x1);

            return txt;
        }

        public bool ActionMatch(ulong act)
        {
            return (this.action == act);
        }

        public double ActionSetSize
        {
            get { return actionSetSize; }
            set { actionSetSize = value; }
        }

        public ulong Condition
        {
            get { return this.condition; }
            set { this.condition = value; }
        }

        public double p
        {
            get { return payofPrediction; }
            set { payofPrediction = value; }
        }

        public double Eps
        {
            get { return error; }
            set { error = value; }
        }

        public double F
        {
            get { return fitness; }
            set { fitness = value; }
        }

        public ulong WildCard 
        {
            get { return wildcardMask; }
            set { wildcardMask = value; }
        }

        public ulong Action
        {
            get { return action; }
            set { action = value; }
        }

        public int Experience 
        {
            get { return experience; }
            set { experience = value; }
        }

        public int TimeStamp 
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        /// <summary>
        /// Numerosity: how many identical copies this entry stands for. Deletion and averaging
        /// count it.
        /// </summary>
        public int N 
        {
            get { return numerosity; }
            set { numerosity = value; }
        }
    }
}
