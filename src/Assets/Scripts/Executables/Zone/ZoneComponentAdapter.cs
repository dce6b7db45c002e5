/*
 * Base IZoneComponent that binds a component to one zone and keeps its saved ZoneId equal to that
 * zone's Id. A component loaded with only an id can later receive its live zone, and the setters
 * assert that the two agree.
 */
using Common;
using Common.Math;

namespace Game {
    public class ZoneComponentAdapter : IZoneComponent {
        protected Zone zone;

        public virtual Zone Zone {
            get => zone;

            set {
                zone = value;

                // A negative zoneId (the initial -1) means no id was loaded, so the zone's id is
                // adopted; otherwise the loaded id must match.
                if (zoneId < 0) {
                    zoneId = zone.Id;
                }
                else {
                    Assertion.Assert(zone.Id == zoneId);
                }
            }
        }

        [Persist]
        public int ZoneId {
            get => zoneId;

            set {
                zoneId = value;
                if (zone != null) {
                    Assertion.Assert(zone.Id == zoneId);
                }
            }
        }

        /// <summary>
        /// False until a zone is attached; after that it is true only while the zone is both active
        /// and has completed its requirements.
        /// </summary>
        public bool Active {
            get {
                if (zone == null) {
                    return false;
                }

                return zone.IsUsable;
            }
        }

        protected int zoneId = -1;
    }
}
