/*
 * Lets foreach walk a ZCSPopulation's list by index: it starts before the first item, MoveNext
 * advances and reports whether an item exists, and Reset returns to the start.
 */
using System;
using System.Collections;

namespace Classifier_System
{
    public class ZCSEnumerator : IEnumerator
    {
        ArrayList pop;
        int position = -1;

        public ZCSEnumerator(ArrayList population)
        {
            pop = population;
        }

        public bool MoveNext()
        {
            position++;
            return (position < pop.Count);
        }

        public void Reset()
        { position = -1; }

        public object Current
        {
            get { return pop[position]; }
        }
    }
}
