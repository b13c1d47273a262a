/*
 * One instrument driven by one timeline: each forward call applies all events due by the given
 * sample position, in timeline order, then returns the instrument's next sample. Positions must
 * rise from call to call, as the timeline cursor only moves forward; events passed over in a jump
 * all fire at once.
 */
using System;
using System.Collections.Generic;

using test.Sound;

namespace test.Data
{
    class TrackPart
    {
        Instrument instrument;
        TimeLine timeLine;

        public TrackPart(Instrument instrument, TimeLine timeline)
        {
            this.instrument = instrument;
            this.timeLine = timeline;
        }

        public double forward(int samplePosition)
        {
            List<TimeLineEvent> events;
            events = timeLine.getEventAtTime(samplePosition);

            if(events != null && events.Count > 0)
            {
                Type type;
                foreach (TimeLineEvent evt in events)
                {
                    type = evt.GetType();
                    // Types are compared exactly, so a subclass of these events would be ignored.
                    if (type.Equals(typeof(ChangeVolume)))
                    {
                        instrument.setMasterVolume(((ChangeVolume)evt).volume);
                    }
                    if (type.Equals(typeof(ChangePitch)))
                    {
                        instrument.setFrequency(((ChangePitch)evt).pitch);
                    }
                    if (type.Equals(typeof(NoteOn)))
                    {
                        instrument.setMasterVolume(((NoteOn)evt).volume);
                        instrument.noteOn();
                    }
                }
            }

            return instrument.forward();
        }
    }
}
