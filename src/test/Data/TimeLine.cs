/*
 * Ordered queue of timed events read forward once: addEvent collects them, sort copies them into
 * an array ordered by timing, and getEventAtTime hands out, through a cursor, every event due by a
 * given time that has not been returned yet. The first query sorts lazily; events added after that
 * stay invisible until refresh or sort runs again. Queries must use non-decreasing times, since
 * the cursor never moves back.
 */
using System.Collections.Generic;

namespace test.Data
{
    class TimeLine
    {
        /// <summary>
        /// Events in the order added; events is a sorted snapshot of this list.
        /// </summary>
        List<TimeLineEvent> eventList = new List<TimeLineEvent>();

        TimeLineEvent[] events;
        int cursor;

        /// <summary>
        /// Also re-sorts, picking up events added since the last sort, and replays all of them from
        /// the start.
        /// </summary>
        public void refresh()
        {
            cursor = 0;
            sort();
        }

        public List<TimeLineEvent> getEventAtTime(int timing)
        {
            if (events == null)
            {
                refresh();
            }

            List<TimeLineEvent> retEvents = new List<TimeLineEvent> ();

            // Events at 0, 100, 100 and 250 queried at 120 return the first three; another query
            // at 120 returns none, and one at 300 returns the last.
            while (cursor < events.Length)
            {
                TimeLineEvent evt = events[cursor];
                if (evt.timing > timing)
                {
                    break;
                }
                retEvents.Add(evt);
                cursor++;
            }

            return retEvents;
        }

        public void addEvent(TimeLineEvent tEvent)
        {
            eventList.Add(tEvent);
        }

        public void showEvents()
        {
            foreach (TimeLineEvent e in events)
            {}
        }



        // ソートを行う（現在：挿入ソート）
        public void sort()
        {
            events = eventList.ToArray();
            insertionSort();
        }

        // 挿入ソート
        void insertionSort()
        {
            int len = events.Length;
            // Only strictly smaller timings are swapped forward, so equal timings keep their
            // insertion order, such as a ChangeVolume added before a ChangePitch at the same
            // sample.
            for (int i = 1; i < len; i++)
            {
                for (int j = i; j - 1 >= 0; j--)
                {
                    if (events[j].timing < events[j - 1].timing)
                    {
                        TimeLineEvent temp = events[j];
                        events[j] = events[j - 1];
                        events[j - 1] = temp;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        int pivot(int i, int j)
        {
            int k = i + 1;
            
            while (k <= j && events[i] == events[k]) 
            {
                ++k;
            }

            if (k > j)
            {
                return -1;
            }

            if (events[i].timing >= events[k].timing)
            {
                return i;
            }
            else
            {
                return k;
            }
        }

        int partition(int i, int j, int x)
        {
            int l = i;
            int r = j;

            while (l <= r)
            {
                while (l <= j && events[l].timing < x)
                {
                    ++l;
                }

                while (r >= i && events[r].timing >= x)
                {
                    --r;
                }

                if (l > r)
                {
                    break;
                }

                TimeLineEvent temp = events[l];
                events[l] = events[r];
                events[r] = temp;
                ++l;
                --r;
            }

            return l;
        }

        void quickSort(int i, int j)
        {
            if (i == j)
            {
                return;
            }

            int k = pivot(i, j);
            if (k != -1)
            {
                int p = partition(i, j, events[k].timing);
                quickSort(i, p - 1);
                quickSort(p, j);
            }
        }

    }

    abstract class TimeLineEvent
    {
        /// <summary>
        /// Sample index at which the event fires; TrackPart compares it with its sample position.
        /// </summary>
        public int timing;

        public TimeLineEvent(int timing)
        {
            this.timing = timing;
        }
    }

    class NoteOn : TimeLineEvent
    {
        /// <summary>
        /// Volume set just before the instrument is triggered.
        /// </summary>
        public double volume;

        public NoteOn(int timing, double volume)
            : base(timing)
        {
            this.volume = volume;
        }
    }

    class ChangeVolume : TimeLineEvent
    {
        public double volume;

        public ChangeVolume(int timing, double volume)
            : base(timing)
        {
            this.volume = volume;
        }
    }

    class ChangePitch : TimeLineEvent
    {
        /// <summary>
        /// Frequency handed to Instrument.setFrequency when the event fires.
        /// </summary>
        public double pitch;

        public ChangePitch(int timing, double pitch)
            : base(timing)
        {
            this.pitch = pitch;
        }
    }
}
