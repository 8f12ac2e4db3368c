using System;
using System.Collections;
using System.Drawing;

namespace DeliveryScheduleCtrl {
    /// <summary>
    /// Summary description for MultiTrackBarMarker.
    /// </summary>
    public class MultiTrackBarMarker {
        // Data members
        protected MultiTrackBar m_TrackBar; // Reference to MultiTrackBar for firing PropertyUpdated() 
        /// <summary>
        /// Index given when the marker was added; it travels in every value-changed event so
        /// listeners can tell markers apart even after values move.
        /// </summary>
        internal int m_nMarkerIndex; // Position in array (i.e. original array insert position)
        internal int m_nValue; // Value

        protected int m_nCentreX; // Centre X of Point of Marker
        protected Rectangle m_rectBounds; // Bounding rectangle

        protected bool m_bDragging; // True when being dragged

        // Visual attributes
        protected Color m_clrBorder1; // Top left border points of Marker
        protected Color m_clrBorder2; // Right bottom border points of Marker
        protected Color m_clrEffect; // Additional bottom right effect colour
        protected Color m_clrFill; // Fill colour
        protected Color m_clrDragFill; // Fill colour when being dragged

        /// <summary>
        /// Gets the value of the marker.
        /// </summary>
        public int Value {
            get {
                return m_nValue;
            }
            set {
                // Setting Value does no range check; clamping against the track bounds and
                // neighbouring markers happens only in SetDraggedMarkerValue during a drag.
                m_nValue = value;
                // The event fires before PropertyUpdated, so handlers see the new value while the
                // bar still shows the old layout.
                FireValueChangedEvent();

                // assume value changed affects other marker(s)
                if (m_TrackBar != null) m_TrackBar.PropertyUpdated();
            }
        }
        /// <summary>
        /// Gets the mapped (actual) value of the marker.
        /// </summary>
        public int MappedValue {
            get {
                return GetMappedValue();
            }
            set {
                SetMappedValue(value);
            }
        }
        /// <summary>
        /// Gets or sets the top-left border color.
        /// </summary>
        public Color BorderColor1 {
            get {
                return m_clrBorder1;
            }
            set {
                m_clrBorder1 = value;
            }
        }
        /// <summary>
        /// Gets or sets the bottom-right border color.
        /// </summary>
        public Color BorderColor2 {
            get {
                return m_clrBorder2;
            }
            set {
                m_clrBorder2 = value;
            }
        }
        /// <summary>
        /// Gets or sets the bottom-right offsetted effect color.
        /// </summary>
        public Color EffectColor {
            get {
                return m_clrEffect;
            }
            set {
                m_clrEffect = value;
            }
        }
        /// <summary>
        /// Gets or sets the marker fill color.
        /// </summary>
        public Color FillColor {
            get {
                return m_clrFill;
            }
            set {
                m_clrFill = value;
            }
        }
        /// <summary>
        /// Gets or sets the marker fill color when being dragged.
        /// </summary>
        public Color DragFillColor {
            get {
                return m_clrDragFill;
            }
            set {
                m_clrDragFill = value;
            }
        }
        /// <summary>
        /// Gets or sets the label format (if any) of the marker.
        /// </summary>
        public string LabelFormat {
            get {
                return m_strLabelFormat;
            }
            set {
                m_strLabelFormat = value;
            }
        }
        /// <summary>
        /// Gets or sets the reference to the parent Multi TrackBar, necesary to fire a PropertyUpdated() on value change.
        /// </summary>
        internal MultiTrackBar TrackBar {
            get {
                return m_TrackBar;
            }
            set {
                m_TrackBar = value;
            }
        }
        /// <summary>
        /// Gets or sets the marker index position, necesary to ensure marker collection retains the desired order for sorting purposes.
        /// </summary>
        internal int MarkerIndex {
            get {
                return m_nMarkerIndex;
            }
            set {
                m_nMarkerIndex = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the marker is being dragged.
        /// </summary>
        internal bool Dragging {
            get {
                return m_bDragging;
            }
            set {
                m_bDragging = value;
            }
        }
        /// <summary>
        /// Gets the back-calculated X value of marker point the trackbar.
        /// </summary>
        internal int CentreX {
            get {
                return m_nCentreX;
            }
        }
        /// <summary>
        /// Gets the bounding Rectangle of the marker.
        /// </summary>
        internal Rectangle Bounds {
            get {
                return m_rectBounds;
            }
        }

        /// <summary>
        /// Initialised to an empty string rather than null so Paint can call Trim on it without a
        /// null check.
        /// </summary>
        protected string m_strLabelFormat = ""; // Label format (if any), where {0} is immediately replaced with the formatted (if any) string of the Marker Value

        /// <summary>
        /// The track bar reference stays null until set, so value events, mapping and painting are
        /// skipped for a marker that is not attached.
        /// </summary>
        public MultiTrackBarMarker() {
            // Set default colors
            m_clrBorder1 = Color.White;
            m_clrBorder2 = Color.FromArgb(114, 111, 101);
            m_clrEffect = Color.FromArgb(172, 168, 153);
            m_clrFill = Color.FromArgb(236, 233, 216);
            m_clrDragFill = Color.White;

        }

        /// <summary>
        /// Fires a MultiTrackBarValueChanged event.
        /// </summary>
        public void FireValueChangedEvent() {
            if (m_TrackBar != null) {
                m_TrackBar.OnValueChanged(new MultiTrackBarValueChangedEventArgs(m_nMarkerIndex, m_nValue));
            }
        }
        /// <summary>
        /// Gets the mapped (actual) value of the marker.
        /// </summary>
        /// <returns>The mapped (actual) value of the marker.</returns>
        public int GetMappedValue() {
            // With a mapping table present, a value that has no key in it makes the indexer return
            // null and the int cast throws.
            int nMappedValue = 0;

            // does TrackBar have a MappedValues hashtable?
            if (m_TrackBar != null && m_TrackBar.MappedValuesHashTable != null) {
                nMappedValue = (int)m_TrackBar.MappedValuesHashTable[m_nValue];
            } else {
                nMappedValue = Value;
            }

            return nMappedValue;
        }
        /// <summary>
        /// Attempts to set the (actual) value of the marker from the tick's mapped (actual) value.
        /// </summary>
        /// <param name="nMappedValue">The mapped (actual) value to attempt to find mapping for.</param>
        public void SetMappedValue(int nMappedValue) {
            // does TrackBar have a MappedValues hashtable?
            if (m_TrackBar != null && m_TrackBar.MappedValuesHashTable != null) {
                // Negative values are never taken as a match, so a mapped value found only under a
                // negative key is ignored.
                int nOriginalValue = -1;

                // find (if any) key value of matching mapped value in MappedValues hashtable
                IDictionaryEnumerator oEnum = m_TrackBar.MappedValuesHashTable.GetEnumerator();
                // Enumeration order of the hashtable is not defined, so if two keys map to the
                // same value either may be chosen.
                while (oEnum.MoveNext()) {
                    if (nMappedValue == (int)oEnum.Value) {
                        nOriginalValue = (int)oEnum.Key;                        break;
                    }
                }
                // When no key maps to the requested value, the marker keeps its old value and no
                // event is fired.
                if (nOriginalValue >= 0) {
                    Value = nOriginalValue;
                }
            } else {
                Value = nMappedValue;
            }
        }
        /// <summary>
        /// Calculates the position of the marker.
        /// </summary>
        public void CalculatePosition() {
            double dDivRatio = 0;
            int nRange = 0;

            // With MaxValue not above MinValue the position and bounds keep their previous values
            // instead of dividing by zero.
            if (m_TrackBar != null) {
                // calculate divided position
                nRange = m_TrackBar.MaxValue - m_TrackBar.MinValue;

                if (nRange > 0) {
                    // Example: range 0 to 10, value 4 and a bar 200 wide starting at x 20 give
                    // ratio 0.4, so CentreX is 80 + 20 = 100.
                    dDivRatio = (double)(m_nValue - m_TrackBar.MinValue) / (double)nRange;
                    m_nCentreX = (int)(m_TrackBar.GetRectBounds().Width * dDivRatio) + m_TrackBar.GetRectBounds().Left;
                    // The box is 10 wide and 20 tall, centred on CentreX and starting 7 pixels
                    // above the bar, so the point reaches 13 pixels below the bar top.
                    m_rectBounds = new Rectangle(m_nCentreX - 5, m_TrackBar.GetRectBounds().Top - 7, 10, 20);
                }
            }
        }
        /// <summary>
        /// Draws the marker on the TrackBar.
        /// </summary>
        /// <param name="graphics">A graphics object to paint to.</param>
        public void Paint(Graphics graphics) {
            bool bEnabled = true;
            Point ptLeft, ptRight1, ptRight2, ptBottom, ptCorner;
            Pen penFill = null;
            Pen penBorder1 = null;
            Pen penBorder2 = null;
            Pen penEffect = null;
            Brush brushFill = null;
            Rectangle rectFill;
            string strLabel = "";
            Rectangle rectLabel;
            Font fontLabel = null;
            SolidBrush brushLabel = null;
            StringFormat strFormat = null;

            if (m_TrackBar != null) {
                bEnabled = m_TrackBar.Enabled;

                // Create pens
                penBorder1 = new Pen(m_clrBorder1, 1);
                penBorder2 = new Pen(m_clrBorder2, 1);
                penEffect = new Pen(m_clrEffect, 1);

                // Create brushes and additional pens for fill
                if (m_bDragging || !bEnabled) {
                    brushFill = new SolidBrush(m_clrDragFill);
                    penFill = new Pen(m_clrDragFill, 1);
                } else {
                    brushFill = new SolidBrush(m_clrFill);
                    penFill = new Pen(m_clrFill, 1);
                }

                // Create label graphics
                fontLabel = new Font("Arial", 7);
                brushLabel = new SolidBrush(Color.Black);
                // Cloned so that the trimming and alignment set next do not change the shared
                // GenericTypographic instance.
                strFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
                strFormat.Trimming = StringTrimming.EllipsisCharacter;
                strFormat.Alignment = StringAlignment.Center;

                // Define points
                ptLeft = new Point(m_rectBounds.Left, m_rectBounds.Top);
                ptRight1 = new Point(m_rectBounds.Right, m_rectBounds.Top);
                ptRight2 = new Point(m_rectBounds.Right, m_rectBounds.Top + 15);
                ptBottom = new Point(m_nCentreX, m_rectBounds.Bottom);
                ptCorner = new Point(m_rectBounds.Left, m_rectBounds.Top + 15);

                // Draw borders (modified crude bevelled edge)
                graphics.DrawLine(penBorder1, ptLeft, new Point(m_rectBounds.Right - 1, m_rectBounds.Top));
                graphics.DrawLine(penBorder1, ptLeft, ptCorner);
                graphics.DrawLine(penBorder1, ptCorner, ptBottom);
                graphics.DrawLine(penBorder2, ptRight1, ptRight2);
                graphics.DrawLine(penBorder2, ptRight2, ptBottom);

                // Fill
                rectFill = new Rectangle(m_rectBounds.Left + 1, m_rectBounds.Top + 1, m_rectBounds.Right - 1 - m_rectBounds.Left, 15);
                graphics.FillRectangle(brushFill, rectFill);

                // Corrective area at bottom-left (fill points beneath top-left and corner border points)
                graphics.DrawLine(penFill, m_rectBounds.Left + 2, m_rectBounds.Top + 16, m_rectBounds.Left + 7, m_rectBounds.Top + 16);
                graphics.DrawLine(penFill, m_rectBounds.Left + 3, m_rectBounds.Top + 17, m_rectBounds.Left + 6, m_rectBounds.Top + 17);
                graphics.DrawLine(penFill, m_rectBounds.Left + 4, m_rectBounds.Top + 18, m_rectBounds.Left + 5, m_rectBounds.Top + 18);

                // Effect
                ptRight1 = new Point(m_rectBounds.Right - 1, m_rectBounds.Top + 1);
                ptRight2 = new Point(m_rectBounds.Right - 1, m_rectBounds.Top + 15);
                ptBottom = new Point(m_nCentreX, m_rectBounds.Bottom - 1);
                graphics.DrawLine(penEffect, ptRight1, ptRight2);
                graphics.DrawLine(penEffect, ptRight2, ptBottom);

                // Text label (if any)
                if (m_strLabelFormat.Trim().Length > 0) {
                    // A format without {0} is drawn as literal text, so it must not contain other
                    // braces that string.Format would reject.
                    if (m_strLabelFormat.IndexOf("{0}") != -1) {
                        strLabel = string.Format(m_strLabelFormat, m_nValue.ToString());
                    } else {
                        strLabel = m_strLabelFormat;
                    }
                    // The label area is 28 pixels wider than the marker and starts 27 pixels below
                    // its top, so text can run wider than the marker itself.
                    rectLabel = new Rectangle(m_rectBounds.Left - 12, m_rectBounds.Top + 27, m_rectBounds.Width + 28, 40);
                    graphics.DrawString(strLabel, fontLabel, brushLabel, rectLabel, strFormat);
                }

                // Release resources
                penFill.Dispose();
                penBorder1.Dispose();
                penBorder2.Dispose();
                penEffect.Dispose();
                brushFill.Dispose();
                fontLabel.Dispose();
                brushLabel.Dispose();
                strFormat.Dispose();

            }
        }
        /// <summary>
        /// Determines whether a specified point hit the marker.
        /// </summary>
        /// <param name="ptHit">The point hit.</param>
        /// <returns>true if the marker was hit by the point; otherwise false.</returns>
        public bool HitTest(Point ptHit) {
            return m_rectBounds.Contains(ptHit);
        }
        /// <summary>
        /// Calculates the X distance from a specified point to the centre of the marker.
        /// </summary>
        /// <param name="ptHit">The point hit.</param>
        /// <returns>The absolute X distance from the point to the centre of the marker.</returns>
        public int CalculateDistanceFromPoint(Point ptHit) {
            // Only the horizontal distance counts; the vertical position of the point is ignored.
            return Math.Abs(m_nCentreX - ptHit.X);
        }

    }


    /// <summary>
    /// Summary description for MultiTrackBarMarkerArray.
    /// </summary>
    public class MultiTrackBarMarkerArray : ArrayList {
        // Reference to trackbar (required for firing events
        internal MultiTrackBar m_TrackBar;

        /// <summary>
        /// Gets or sets the parent MultiTrackBar.
        /// </summary>
        internal MultiTrackBar TrackBar {
            get {
                return m_TrackBar;
            }
            set {
                m_TrackBar = value;
            }
        }

        public MultiTrackBarMarkerArray() {
        }
        /// <summary>
        /// Gets the next marker in zero based order.
        /// </summary>
        /// <param name="nMarkerIndex">The 0 based index of the next marker to retrieve.</param>
        /// <returns>The marker at the index, or null if the index is out of range.</returns>
        public MultiTrackBarMarker GetNextMarker(ref int nMarkerIndex) {
            MultiTrackBarMarker oMarker = null;

            // adjust and verify iteration index
            if (nMarkerIndex >= 0 && nMarkerIndex < this.Count) {
                oMarker = (MultiTrackBarMarker)this[nMarkerIndex];
                nMarkerIndex = nMarkerIndex + 1;
            }

            return oMarker;
        }
        /// <summary>
        /// Sets the value of the currently dragged slider, if valid.
        /// </summary>
        /// <param name="nValue">The value to set.</param>
        public void SetDraggedMarkerValue(int nValue) {
            MultiTrackBarMarker oMarker = null;
            MultiTrackBarMarker oDraggedMarker = null;
            MultiTrackBarMarker oPrevMarker = null;
            MultiTrackBarMarker oNextMarker = null;
            int nDraggedMarkerIndex = 0;

            // find dragged marker
            for (nDraggedMarkerIndex = 0; nDraggedMarkerIndex < this.Count; nDraggedMarkerIndex++) {
                oMarker = (MultiTrackBarMarker)this[nDraggedMarkerIndex];
                if (oMarker != null && oMarker.Dragging) {
                    oDraggedMarker = oMarker;
                    break;
                }
            }
            // found it, now check validity of new value
            if (oDraggedMarker != null) {
                // find preceding (if any)
                if (nDraggedMarkerIndex > 0) {
                    oPrevMarker = (MultiTrackBarMarker)this[nDraggedMarkerIndex - 1];
                }

                // find following (if any)
                if (nDraggedMarkerIndex < this.Count - 1) {
                    oNextMarker = (MultiTrackBarMarker)this[nDraggedMarkerIndex + 1];
                }

                // Needs the track bar reference set; a null m_TrackBar throws here once a dragged
                // marker has been found.
                int nMinValue = m_TrackBar.MinValue;
                int nMaxValue = m_TrackBar.MaxValue;

                // contrain round both other markers if they exist, add 1 to prevent overlap if more than one marker per position is not allowed - can affect snap when approaches other markers
                if (oPrevMarker != null) {
                    // In strict mode a marker must stay at least one step away from each
                    // neighbour; otherwise it may share a position with them.
                    nMinValue = Math.Max(nMinValue, m_TrackBar.StrictRange ? oPrevMarker.m_nValue + 1 : oPrevMarker.m_nValue);
                }
                if (oNextMarker != null) {
                    nMaxValue = Math.Min(nMaxValue, m_TrackBar.StrictRange ? oNextMarker.m_nValue - 1 : oNextMarker.m_nValue);
                    // When strict mode leaves no gap, for example neighbours at 3 and 4, the range
                    // collapses to its minimum and the marker is held at 4.
                    if (nMaxValue < nMinValue) {
                        nMaxValue = nMinValue;
                    }
                }
                // constrain value
                if (nValue < nMinValue) {
                    nValue = nMinValue;
                } else if (nValue > nMaxValue) {
                    nValue = nMaxValue;
                }

                // new mark/slider value?
                if (oDraggedMarker.m_nValue != nValue) {
                    oDraggedMarker.Value = nValue;
                    oDraggedMarker.CalculatePosition();
                }
            }
        }
        /// <summary>
        /// Determines if the specified point has hit any markers, and returns the uppermost indexed marker hit, or if an exact match is not found the first marker nearest to the point hit.
        /// </summary>
        /// <param name="ptHit">The point hit.</param>
        /// <param name="bExactHitOnly">True if the point must exactly fall within a marker.</param>
        /// <returns>The (closest) marker hit by the specified point.</returns>
        public MultiTrackBarMarker HitTest(Point ptHit, bool bExactHitOnly) {
            MultiTrackBarMarker oMarker = null;
            MultiTrackBarMarker oCurrentMarker = null;
            MultiTrackBarMarker oReturnCandidateMarker = null;
            int nMarkerIndex = 0;
            ArrayList arrDistance = new ArrayList();
            ArrayList arrShortestDistanceIndex = new ArrayList();
            ArrayList arrHitMarkers = new ArrayList();
            int nShortestDistance = int.MaxValue;

            // test each marker for an exact hit
            while ((oCurrentMarker = GetNextMarker(ref nMarkerIndex)) != null) {
                if (oCurrentMarker.HitTest(ptHit)) {
                    // add to list of candidates returning uppermost indexed for a dodgy fix
                    arrHitMarkers.Add(oCurrentMarker);
                }
            }

            // more than one marker hit ?
            if (arrHitMarkers.Count == 1) // no, just one
            {
                oReturnCandidateMarker = (MultiTrackBarMarker)arrHitMarkers[0];
            } else if (arrHitMarkers.Count > 1) // yes
            {
                // pick the marker nearest the trackbar end to end centre if more than one, say, a cludge but it prevents 50% unclickable max-min ranges !
                float fCentre = ((MultiTrackBarMarker)arrHitMarkers[0]).Value;
                if (fCentre - m_TrackBar.MinValue < m_TrackBar.MaxValue - fCentre) {
                    oReturnCandidateMarker = (MultiTrackBarMarker)arrHitMarkers[arrHitMarkers.Count - 1];
                } else {
                    oReturnCandidateMarker = (MultiTrackBarMarker)arrHitMarkers[0];
                }
            }

            // no exact hit, find marker(s) nearest x-coordinate of hit (if not an exact hit only)
            if (oReturnCandidateMarker == null && !bExactHitOnly) {
                nMarkerIndex = 0;
                while ((oCurrentMarker = GetNextMarker(ref nMarkerIndex)) != null) {
                    arrDistance.Add(oCurrentMarker.CalculateDistanceFromPoint(ptHit));
                }
                for (int i = 0; i < arrDistance.Count; i++) {
                    if ((int)arrDistance[i] < nShortestDistance) {
                        nShortestDistance = (int)arrDistance[i];
                    }
                }
                for (int i = 0; i < arrDistance.Count; i++) {
                    if ((int)arrDistance[i] == nShortestDistance) {
                        arrShortestDistanceIndex.Add(this[i]);
                    }
                }

                if (arrShortestDistanceIndex.Count == 1) {
                    oReturnCandidateMarker = (MultiTrackBarMarker)arrShortestDistanceIndex[0];
                } // still didnt have an exact hit ?
                else if (arrShortestDistanceIndex.Count > 1 && ptHit.X > ((MultiTrackBarMarker)arrShortestDistanceIndex[0]).CentreX) {
                    oReturnCandidateMarker = (MultiTrackBarMarker)arrShortestDistanceIndex[arrShortestDistanceIndex.Count - 1]; // use last as hint, we are, of-course, using the uppermost index..
                } else if (arrShortestDistanceIndex.Count > 0) {
                    oReturnCandidateMarker = (MultiTrackBarMarker)arrShortestDistanceIndex[0];
                }

            }

            return oReturnCandidateMarker;
        }
    }
}
