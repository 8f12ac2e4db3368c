using System;
using System.Drawing;

namespace DeliveryScheduleCtrl {
    /// <summary>
    /// Summary description for MultiTrackBarValueChangedEventArgs.
    /// </summary>
    public class MultiTrackBarValueChangedEventArgs : EventArgs {
        // Original positional index of marker in array of markers
        protected int m_nMarkerIndex;

        // Value of marker
        protected int m_nMarkerValue;

        /// <summary>
        /// This is the index given when the marker was added, not its current position in the list.
        /// </summary>
        public int MarkerIndex {
            get {
                return m_nMarkerIndex;
            }
        }

        public int MarkerValue {
            get {
                return m_nMarkerValue;
            }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="nMarkerIndex">The positional index of the marker in the array of markers.</param>
        /// <param name="nMarkerValue">The value of the marker.</param>
        public MultiTrackBarValueChangedEventArgs(int nMarkerIndex, int nMarkerValue) {
            m_nMarkerIndex = nMarkerIndex;
            m_nMarkerValue = nMarkerValue;
        }
    }


    /// <summary>
    /// Summary description for SingleTrackBar.
    /// </summary>
    public class SingleTrackBar : MultiTrackBar {
        protected MultiTrackBarMarker m_marker;

        /// <summary>
        /// Gets the marker (for removal if necessary). This class uses a single predefined valued marker (nValue specified in the constructor) added by the derived constructor.
        /// </summary>
        public MultiTrackBarMarker Marker {
            get {
                return m_marker;
            }
        }
        /// <summary>
        /// Gets or sets the value of the trackbar.
        /// </summary>
        public int Value {
            get {
                // marker added successfully ?
                if (m_marker == null) {
                    // Returns -1 if no marker exists, which is also a valid value whenever the
                    // range includes negatives.
                    return -1;
                }

                return m_marker.Value;
            }
            set {
                if (m_marker != null) {
                    // The value is not clamped to the range here; only dragging clamps it.
                    m_marker.Value = value;
                }
            }
        }

        public SingleTrackBar() {
            // add markers
            m_marker = AddMarker(0);
            // This default label is replaced by whatever format is passed to Initialize.
            m_marker.LabelFormat = "Condition1\n({0}%)\n";
            m_marker.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);

            // initialize marker values
            m_marker.Value = 0;
        }
        /// <summary>
        /// Initializes the slider - sets properties and recalculates the new slider position.
        /// </summary>
        /// <param name="nMinRange">The lower value of the range.</param>
        /// <param name="nMaxRange">The upper value of the range.</param>
        /// <param name="nIntervals">The number of intervals (ticks) in a range (should be an even single figure number).</param>
        /// <param name="nTickFrequency">The frequency of ruler tick marks.</param>
        /// <param name="nValue">The value of the slider.</param>
        /// <param name="strLabelFormat">The label format of the slider, e.g. "{0}%".</param>
        public void Initialize(int nMinRange, int nMaxRange, int nIntervals, int nTickFrequency, int nValue, string strLabelFormat) {
            // Fields are written directly so no update is triggered for each one; the marker Value
            // setter that follows triggers it once.
            m_nMinValue = nMinRange;
            m_nMaxValue = nMaxRange;
            m_nIntervals = nIntervals;
            m_nTickFrequency = nTickFrequency;

            // must set values and label formats after setting other properties to ensure exceptions are not thrown
            Value = nValue;
            m_marker.LabelFormat = strLabelFormat;
        }


    }

    /// <summary>
    /// Summary description for MinMaxTrackBar.
    /// </summary>
    public class MinMaxTrackBar : MultiTrackBar {
        protected MultiTrackBarMarker m_markerLow;
        protected MultiTrackBarMarker m_markerHigh;

        /// <summary>
        /// Gets or sets the low value of the trackbar.
        /// </summary>
        public int LowValue {
            get {
                // markers added successfully ?
                if (m_markerLow == null) {
                    // Returns -1 if the marker is missing, which cannot be told apart from a real
                    // value of -1.
                    return -1;
                }

                return m_markerLow.Value;
            }
            set {
                if (m_markerLow != null) {
                    m_markerLow.Value = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the high value of the trackbar.
        /// </summary>
        public int HighValue {
            get {
                // markers added successfully ?
                if (m_markerHigh == null) {
                    return -1;
                }

                return m_markerHigh.Value;
            }
            set {
                if (m_markerHigh != null) {
                    m_markerHigh.Value = value;
                }
            }
        }

        public MinMaxTrackBar() {
            // add markers
            m_markerLow = AddMarker(0);
            m_markerLow.LabelFormat = "Min\n({0})\n";
            m_markerLow.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);

            // The starting value of 100 is only kept while the range reaches 100; it is not
            // clamped to the range.
            m_markerHigh = AddMarker(100);
            m_markerHigh.LabelFormat = "Max\n({0})";
            m_markerHigh.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);

        }
    }

    /// <summary>
    /// Summary description for CargoPolicyConditionTrackBar.
    /// </summary>
    public class CargoPolicyConditionTrackBar : MultiTrackBar {
        protected MultiTrackBarMarker m_markerCondition1;
        protected MultiTrackBarMarker m_markerCondition2;
        protected MultiTrackBarMarker m_markerCondition3;

        /// <summary>
        /// Gets the condition 1 marker (for possible removal).
        /// </summary>
        public MultiTrackBarMarker Condition1Marker {
            get {
                return m_markerCondition1;
            }
        }
        /// <summary>
        /// Gets the condition 2 marker (for possible removal).
        /// </summary>
        public MultiTrackBarMarker Condition2Marker {
            get {
                return m_markerCondition2;
            }
        }
        /// <summary>
        /// Gets the condition 3 marker (for possible removal).
        /// </summary>
        public MultiTrackBarMarker Condition3Marker {
            get {
                return m_markerCondition3;
            }
        }
        /// <summary>
        /// Gets or sets the value of the Condition 1 marker.
        /// </summary>
        public int Condition1Value {
            get {
                // marker added successfully ?
                if (m_markerCondition1 == null) {
                    return -1;
                }

                return m_markerCondition1.Value;
            }
            set {
                if (m_markerCondition1 != null) {
                    m_markerCondition1.Value = value;
                }
            }
        }
        /// <summary>
        /// Goes through the mapping table when one is set; without it this is the same as
        /// Condition1Value.
        /// </summary>
        public int Condition1MappedValue {
            get {
                // marker added successfully ?
                if (m_markerCondition1 == null) {
                    return -1;
                }

                return m_markerCondition1.MappedValue;
            }
            set {
                if (m_markerCondition1 != null) {
                    // If the mapped value has no entry in the table, the marker keeps its current
                    // value.
                    m_markerCondition1.MappedValue = value;
                }
            }

        }
        /// <summary>
        /// Gets or sets the value of the Condition 2 marker.
        /// </summary>
        public int Condition2Value {
            get {
                // marker added successfully ?
                if (m_markerCondition2 == null) {
                    return -1;
                }

                return m_markerCondition2.Value;
            }
            set {
                if (m_markerCondition2 != null) {
                    m_markerCondition2.Value = value;
                }
            }
        }
        public int Condition2MappedValue {
            get {
                // marker added successfully ?
                if (m_markerCondition2 == null) {
                    return -1;
                }

                return m_markerCondition2.MappedValue;
            }
            set {
                if (m_markerCondition2 != null) {
                    m_markerCondition2.MappedValue = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the value of the Condition 3 marker.
        /// </summary>
        public int Condition3Value {
            get {
                // marker added successfully ?
                if (m_markerCondition3 == null) {
                    return -1;
                }

                return m_markerCondition3.Value;
            }
            set {
                if (m_markerCondition3 != null) {
                    m_markerCondition3.Value = value;
                }
            }
        }
        public int Condition3MappedValue {
            get {
                // marker added successfully ?
                if (m_markerCondition3 == null) {
                    return -1;
                }

                return m_markerCondition3.MappedValue;
            }
            set {
                if (m_markerCondition3 != null) {
                    m_markerCondition3.MappedValue = value;
                }
            }
        }

        public CargoPolicyConditionTrackBar() {
            // add markers
            m_markerCondition1 = AddMarker(0);
            m_markerCondition1.LabelFormat = "Condition 1\n({0} days)\n";
            m_markerCondition1.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);
            // These starting values of 1, 2 and 4 are replaced straight away by the Initialize
            // call below.
            m_markerCondition1.Value = 1;

            m_markerCondition2 = AddMarker(100);
            m_markerCondition2.LabelFormat = "Condition 2\n({0} days)";
            m_markerCondition2.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);
            m_markerCondition2.Value = 2;

            m_markerCondition3 = AddMarker(100);
            m_markerCondition3.LabelFormat = "Condition 3\n({0} days)";
            m_markerCondition3.BorderColor1 = System.Drawing.Color.FromArgb(230, 230, 230);
            m_markerCondition3.Value = 4;

            // Sets range 0 to 10, conditions at 1, 2 and 4 with a "days" suffix, and strict mode
            // off.
            Initialize(0, 10, 1, 2, 4, "days", false);
        }
        /// <summary>
        /// Initializes the TrackBar and markers.
        /// </summary>
        /// <param name="nMinRange">The lower value of the TrackBar's range.</param>
        /// <param name="nMaxRange">The upper value of the TrackBar's range.</param>
        /// <param name="nCondition1Value">The value of Condition 1.</param>
        /// <param name="nCondition2Value">The value of Condition 2.</param>
        /// <param name="nCondition3Value">The value of Condition 3.</param>
        /// <param name="strUnits">The unit of measure appended to the Marker's value in the labels.</param>
        /// <param name="bStrictRange">True for enforcing distinct condition marker indexes (values).</param>
        public void Initialize(int nMinRange, int nMaxRange, int nCondition1Value, int nCondition2Value, int nCondition3Value, string strUnits, bool bStrictRange) {
            // The range is set before the mapped values so that the markers are placed against the
            // new range.
            m_nMinValue = nMinRange;
            m_nMaxValue = nMaxRange;
            m_markerCondition1.LabelFormat = "Cond 1\n({0}" + strUnits + ")\n";
            m_markerCondition2.LabelFormat = "Cond 2\n({0}" + strUnits + ")\n";
            m_markerCondition3.LabelFormat = "Cond 3\n({0}" + strUnits + ")\n";
            // The setters apply the values one at a time with no check, so conditions passed out
            // of order stay out of order until a marker is dragged.
            Condition1MappedValue = nCondition1Value;
            Condition2MappedValue = nCondition2Value;
            Condition3MappedValue = nCondition3Value;
            // Strict mode only takes effect from the next drag onward; values set here may already
            // sit on the same position.
            StrictRange = bStrictRange;
        }
        /// <summary>
        /// Initializes the TrackBar and markers without Condition Values appended to the labels.
        /// </summary>
        /// <param name="nMinRange">The lower value of the TrackBar's range.</param>
        /// <param name="nMaxRange">The upper value of the TrackBar's range.</param>
        /// <param name="nCondition1Value">The value of Condition 1.</param>
        /// <param name="nCondition2Value">The value of Condition 2.</param>
        /// <param name="nCondition3Value">The value of Condition 3.</param>
        /// <param name="bStrictRange">True for enforcing distinct condition marker indexes (values).</param>
        public void InitializeNoValueDisplay(int nMinRange, int nMaxRange, int nCondition1Value, int nCondition2Value, int nCondition3Value, bool bStrictRange) {
            m_nMinValue = nMinRange;
            m_nMaxValue = nMaxRange;
            // These labels have no {0}, so they are drawn as literal text and the marker values
            // are not shown.
            m_markerCondition1.LabelFormat = "Condition1\n";
            m_markerCondition2.LabelFormat = "Condition2\n";
            m_markerCondition3.LabelFormat = "Condition3\n";
            Condition1MappedValue = nCondition1Value;
            Condition2MappedValue = nCondition2Value;
            Condition3MappedValue = nCondition3Value;
            StrictRange = bStrictRange;
        }
    }
}
