/*
 * Holds the fixed text of plain-text simulation result reports, one public static string array per
 * report section, with no logic of its own. In most arrays the first entry is a section tag led by
 * a line break, followed by titles, underlines, column headings and row templates. Most templates
 * use .NET composite items such as {0,-19}, while a later group uses C printf specifiers such as
 * %-30.30s. Placeholder numbering restarts at {0} on every template line, so each line takes its
 * own argument list. Entries carry no keys and can only be reached by index, so inserting or
 * reordering one shifts every later index. The arrays are shared process-wide and any caller can
 * modify them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Acts only as a container: every field is static, so no instance is needed to reach any
    /// template.
    /// </summary>
    public class TextResultsLines
    {
        /// <summary>
        /// Sets nothing up, because the class has no instance state.
        /// </summary>
        public TextResultsLines()
        {
        }

        /// <summary>
        /// The row template takes seven values, {0} to {6}. A negative alignment pads on the right
        /// and a positive one on the left, so {0,-19} with "Pump A" writes "Pump A" plus 13 spaces,
        /// while {3,3} with 2 writes "  2". Composite alignment pads but never truncates, so a
        /// description longer than 19 characters pushes every later column to the right.
        /// </summary>
        public static string[] GRP009Lines = new string[]{
        "\r\nGRP9",
        "     PARALLEL BLOCK DATA",
        "     -------------------",
        "    Description     | Ref. | Total Nr.| Passive  |Transients| Host to  |Nested ",
        "                    |  nr. | of Units | Members  | Modelled |other blks| Block ",
        "--------------------|------|----------|----------|----------|----------|-------",
        "{0,-19} |{1,-5} |{2,-7}   |   {3,3}    |   {4,3}    |   {5,3}    |  {6,3}  "
        };
        /// <summary>
        /// Header lines such as the one holding {0,-3} are themselves templates that receive units.
        /// The row template then takes nine arguments, {0} to {8}, one per column. The TOTALS line
        /// is formatted separately with its own three arguments. The
        /// note entries already contain embedded \r\n breaks and indentation, so they are written
        /// as they stand.
        /// </summary>
        public static string[] GRP010Lines = new string[]{
        "\r\nGRP10",
        "     CRITICALITY  DOWNTIME and FAILURE DATA - after BUFFERING",
        "     ======================================\r\n",
        "      |       ELEMENT      |  relative  |     Nr. FAILURES      |   MTTF   |   MTTR   |    prodn. downtime",
        "   nr |    description     |   losses   |   mean   |    sigma   |   ({0,-3})  |   ({1,-3})  |   mean %  |  sigma %",
        " -----|--------------------|------------|----------|------------|----------|----------|-----------|----------",
        "{0,-6}|{1}|{2,-10}  |{3,-10}| {4,-10} |{5,-10}|{6,-10}|{7,-10} |{8,-10}",
        "-------------------------------------------------------------------------------------------------------------",
        "    TOTALS                  {0,-10}   {1,-10}              {2,-10}",
        "_____________________________________________________________________________________________________________\r\n",
        "    NOTES on CRITICALITY DATA :-\r\n",
        "    (1)  The MTTF data processed  above  can be much less\r\n         than the corresponding  MTTF input to the model.\r\n         This is  NOT an ERROR, the condition arises when\r\n         the system life < the  MTTF causing a truncation\r\n         of the failure distribution.\r\n",
        "    (2)  The event  MTTR  includes the mobilisation of the\r\n         repair services  and  any  repair delays that may\r\n         have occurred,  hence this value can  become much\r\n         larger than its  corresponding repair data input.\r\n",
        "    (3)  Criticality  calculations  are  based  upon event\r\n         consequences prior to any buffering,  boosting or\r\n         loss make-up operations UNLESS OTHERWISE STATED.\r\n"
        };
        /// <summary>
        /// Subsystem rows take five values: {0,-25} left-justifies the subsystem name and {1,-10}
        /// to {4,-13} left-justify the figures. The templates carry no numeric format strings such
        /// as {1:F2}, so values print in whatever text form they arrive in, and any rounding has to
        /// happen before the value is formatted.
        /// </summary>
        public static string[] GRP012Lines = new string[]{
        "\r\nGRP12",
        "     SUBSYSTEM CRITICALITY DATA",
        "     ==========================\r\n",
        "           SUBSYSTEM       | Relative  | Nr. Failures| Production |   MTBF",
        "          description      | Losses %  |     mean    | Downtime % |   (yrs)",
        " --------------------------|-----------|-------------|------------|-----------",
        " {0,-25} |{1,-10} |{2,-9}    |{3,-11} |{4,-13}"
        };
        /// <summary>
        /// Group life-cost rows take four values: the group name, left-justified in 25 characters,
        /// and three cost columns {1,-11} to {3,-11}, also left-justified. For example {1,-11} with
        /// "1250.5" writes "1250.5" plus five spaces, which keeps the following " | " under the
        /// heading divider.
        /// </summary>
        public static string[] GRP0122Lines = new string[]{
        "\r\nGRP122",
        "     GROUP LIFE-COST CRITICALITY DATA",
        "     =================================\r\n",
        "           GROUP           |     Lost    | Maintenance |    Total",
        "          description      |   Revenue   |    Costs    |    Costs",
        " --------------------------|-------------|-------------|-------------",
        " {0,-25} | {1,-11} | {2,-11} | {3,-11}"
        };
        /// <summary>
        /// The second heading line holds its own {0}, filled with the loss unit, separate from the
        /// row template's five values. In the row, {0,8}, {2,8}, {3,9} and {4,11} right-justify the
        /// ID and the numbers, while {1,-31} left-justifies the description. The last entry is a
        /// two-line note whose embedded \r\n break and leading spaces indent the second note under
        /// the first.
        /// </summary>
        public static string[] GRP013Lines = new string[]{
        "\r\nGRP13",
        "     Most Critical Contributors to Contract Losses",
        "     =============================================\r\n",
        "     Element ID  |         Description            | Nr. Occs |  Rel.Imp.  | Quota Loss",
        "                 |                                |          |     (%)    | ({0})",
        "     ------------|--------------------------------|----------|------------|-----------",
        "     {0,8}    | {1,-31}|{2,8}  |{3,9}   |{4,11}",
        "\r\n Notes: 1. The most common contributors may not be the most critical.\r\n        2. These are pre-boosted estimates, refer to .ef file for post-boosted."
        };
        /// <summary>
        /// Flaring rows take eleven values, {0} to {10}, and the second heading line takes three
        /// unit labels of its own; the heading's {0,-8} and {1,-13} refer to the heading's
        /// arguments, not the row's. The period after {5,5} is literal text, so a value of 3 prints
        /// as "    3.".
        /// </summary>
        public static string[] GRP0123Lines = new string[]{
        "\r\nGRP123",
        "     FLARING OPERATIONS SUMMARY : (averages)",
        "     =======================================\r\n",
        "   Flare Name    |          Restrictions           |Nr Ops|Duration|   Volume    |Shutdowns|Shutdown | Downtime",
        "                 |Type|   Cum.   |   Con.   |Period|per Yr|{0,-8}|{1,-13}| per year|{2,-9}|  % prod.",
        " ----------------|----|----------|----------|------|------|--------|-------------|---------|---------|---------",
        " {0,-16}|{1,-4}|{2,9} |{3,9} |{4,-6}|{5,5}.|{6,8}|{7,-13}|{8,9}|{9,9}|{10,9}"
        };
        /// <summary>
        /// After the title lines, the resource line takes one name and the remaining entries are
        /// short column fragments that sit side by side. "  {0,-4} " and "   {0,3} " fill a leading
        /// column. "| {0,-21}", "|   Nr.Jobs     {0,-5}  " and "|{0,10},{1,10} " each produce at
        /// least 23 characters; for example the last is 1+10+1+10+1 = 23 when both values fit their
        /// widths.
        /// </summary>
        public static string[] GRP014Lines = new string[]{
        "\r\nGRP14",
        "     Job Summary per Element Type",
        "     ============================\r\n",
        "\r\n     Resource : {0}",
        "     ------------------------------\r\n",
        "  {0,-4} ",
        "| {0,-21}",
        "       ",
        "|   Nr.Jobs     {0,-5}  ",
        " ------",
        "|----------------------",
        "   {0,3} ",
        "|{0,10},{1,10} "
        };
        /// <summary>
        /// Each statistic is its own single-argument template. All use width 7 except potential
        /// manhours, which uses {0,10}: a figure such as "123456.7" (8 characters) overflows a
        /// 7-wide field by one and shifts its line, but fits the 10-wide field.
        /// </summary>
        public static string[] GRP0140Lines = new string[]{
        "\r\nGRP140",
        "     PLANNED MAINTENANCE WORKLOAD STATISTICS",
        "     =======================================\r\n",
        "     Nr. of activities                :{0,7}",
        "     Nr. maintenance crews            :{0,7}",
        "     Nr. work locations               :{0,7}",
        "     Highest job priority             :{0,7}",
        "     Lowest job priority              :{0,7}",
        "     Longest job duration (hrs)       :{0,7}",
        "     Max. people reqd. on one job     :{0,7}",
        "     Max. manhours expended on one job:{0,7}",
        "     Potential manhours to be expended:{0,10}",
        "     Equivalent manning level @ 8h/d  :{0,7}"
        };
        /// <summary>
        /// The activity row takes twelve values, {0} to {11}; the colon after {0,-8} is literal and
        /// matches the ':' in the underline. Each deficit-summary line takes two values, a count
        /// then a percentage or days per routine. For example 4 and "5.0" print "      4 =   5.0
        /// %", with {0,7} adding six spaces and {1,5} adding two.
        /// </summary>
        public static string[] GRP0141Lines = new string[]{
        "\r\nGRP141",
        "     PM WORKLOAD ACTIVITY SUMMARY : (averages)",
        "     ========================================",
        "     (NB: Only reporting those with delays or losses)\r\n",
        "  Routine      Description      |Pri|Loc|    Crew ref.   |Period |Hierarchy|   Nr. |   Nr. |   Nr. |   Nr. |Delay",
        "   Nr.                          |   |   |                | days  |  Ref.   |Planned| Actual| Masked|  Lost | dys.",
        " -------:-----------------------|---|---|----------------|-------|---------|-------|-------|-------|-------|-----",
        " {0,-8}:{1,-21} |{2,3}|{3,-3}| {4,-14} |{5,6} |{6,-8} |{7,6} |{8,6} |{9,6} |{10,6} |{11,6}",
        "\r\n\r\n     Activity Deficit Summary",
        "     =========================",
        "     Nr. of lost activities    : {0,7} = {1,5} %",
        "     Total nr. of days delayed : {0,7} = {1,5} days/PMR"
        };
        /// <summary>
        /// The third heading line takes three unit labels, {0} to {2}, independent of the row's
        /// eight values. The schedule range is two values joined by a literal comma, so
        /// {2,-5},{3,-5} with 30 and 60 gives "30   ,60   ". {1} has no alignment and follows a
        /// literal space, so the description column lines up only if the value is already 20
        /// characters long.
        /// </summary>
        public static string[] GRP015Lines = new string[]{
        "\r\nGRP15",
        "     SCHEDULED EVENT SUMMARY : (averages)",
        "     ====================================\r\n",
        "           |                     | SCHEDULE  |Planned| Actual|  Max   | Average",
        "    Element|  Description        |  RANGE    | Nr. of| Nr. of|  Delay |  Delay",
        "      Id   |                     |  ({0})    | Occurs| Occurs|  ({1}) |  ({2})",
        "     ------|---------------------|-----------|-------|-------|--------|---------",
        "     {0,5} | {1}|{2,-5},{3,-5}|{4,-5}  |{5,-5}  |{6,-7} |{7,-7}"
        };
        /// <summary>
        /// A variant of the scheduled-event table that adds Masks and Aligns columns, so the row
        /// takes ten values, {0} to {9}. As in the table above, the description {1} carries no
        /// alignment and needs to be 20 characters to keep later columns under their headings.
        /// </summary>
        public static string[] GRP015FORMAT2Lines = new string[]{
        "\r\nGRP15",
        "     SCHEDULED EVENT SUMMARY : (averages)",
        "     ====================================\r\n",
        "           |                     | SCHEDULE  |Planned|       |Actual |  Max   | Average|",
        "    Element|  Description        |  RANGE    | Nr. of| Nr. of|Nr. of |  Delay |  Delay | Nr. of",
        "      Id   |                     |  (%0)    | Occurs| Masks |Occurs |  (%1) |  (%2) | Aligns",
        "     ------|---------------------|-----------|-------|-------|-------|--------|--------|---------",
        "     {0,5} | {1}|{2,-5},{3,-5}|{4,-5}  |{5,-5}  |{6,-5}  |{7,-7} |{8,-7} |{9,-5}"
        };
        /// <summary>
        /// The second heading line takes two unit labels: {0,-12} for revenue and {1} for lost
        /// revenue. The row's "{2,11} {3,-4}" writes the volume and then its unit, so "1.5E+08"
        /// with "bbls" yields "    1.5E+08 bbls", with four spaces of padding before the
        /// 7-character number.
        /// </summary>
        public static string[] GRP0152Lines = new string[]{
        "\r\nGRP152",
        "     MULTI-PRODUCT PRODUCTION SUMMARY",
        "     ================================\r\n",
        "                     |           | Volume Produced |   Revenue    | Lost Revenue",
        "      Product        |Stream Ref.|     mean        |  {0,-12}|   {1}",
        " --------------------|-----------|-----------------|--------------|--------------",
        " {0,-20}|{1,8}   | {2,11} {3,-4}| {4,12} | {5,12}"
        };
        /// <summary>
        /// Plant production has a subnet header with three values (name, capacity and unit), a
        /// stream-row template with six values, and mass-balance lines that each take a percentage,
        /// a volume and a unit. The NOTE and WARNING entries take no values. The mass-balance lines
        /// for tank-volume changes and unallocated streams sit after them at fixed indices, so
        /// adding an entry at the end keeps every earlier index unchanged.
        /// </summary>
        public static string[] GRP0156Lines = new string[]{
        "\r\nGRP156",
        "     PLANT PRODUCTION STATISTICS",
        "     ===========================\r\n",
        "\r\n      SubNet : {0,-21} Capacity : {1,8} {2}",
        "     ==============================================================\r\n",
        "                  |          | Onstream |   Volume    | Disposed |  Disposed   ",
        "      Stream ref. |   Type   |  Factor  | {0,-11} |  by  %   | {1}",
        " -----------------|----------|----------|-------------|----------|-------------",
        " {0,-17}|{1,-10}|{2,8}  |{3,12} |{4,8}  |{5,12}",
        "\r\n     MASS BALANCE CHECK  (+)sum of feeds   :{0,8} % {1,12} {2}",
        "                         (-)sum of disposal:{0,8} % {1,12} {2}",
        "                         (-)sum of exports :{0,8} % {1,12} {2}",
        "                          ---------------------------",
        "                                   delta   :{0,8} %",
        "  NOTE : There are unallocated export volumes contributing to the mass balance error\r\n",
        "WARNING :  Suggest that you investigate the reason for differences if using NPV calcs.",
        "                         (+)delta tank vols:{0,8} % {1,12} {2}",
        "                         (-)sum of unalocs :{0,8} % {1,12} {2}"
        };
        /// <summary>
        /// Rows take six values: {0,4} right-justifies the block ID and the description fits in
        /// {1,-19}. The two long entries after the row are complete paragraphs with embedded breaks
        /// and take no arguments. If text passed through String.Format gains a lone brace, the call
        /// throws FormatException.
        /// </summary>
        public static string[] GRP017Lines = new string[]{
        "\r\nGRP17",
        "     PASSIVE REDUNDANCY DATA : (averages)",
        "     ====================================\r\n",
        " Block|      Description    |Nr. fails|Nr. of total |Nr. successful| % Runtime",
        "   ID |                     |on demand|passive fails| transitions  | Max. Pot.",
        " -----|---------------------|---------|-------------|--------------|-----------",
        "{0,4}  | {1,-19} |{2,8} |{3,9}    |{4,10}    |{5,10}",
        "\r\n\r\n          Note : Col. 4 above Nr. of total passive failures includes\r\n                 failures of passive units and inability to switch\r\n                 sufficient capacity to compensate active unit losses.\r\n                 Col. 6 above Max. Pot. is the maximum potential\r\n                 runtime which may be reduced if there are other\r\n                 active host units which can absorb the impact\r\n",
        "\r\n     WARNING : This model contains conditional repair delay distributions,\r\n               utilities maintaining these will have an error in their,\r\n               usage estimates.  Do not use for OPEX calcs."
        };
        /// <summary>
        /// The second heading line takes three unit labels: {0,-9} and {1,-4}, separated by a
        /// comma, over Restrictions, and {2,-8} over Volume. The row mirrors this with {1,8},{2,4},
        /// which fills the column as 1+8+1+4 = 14 characters, the same width as " Restrictions ".
        /// </summary>
        public static string[] GRP018Lines = new string[]{
        "\r\nGRP18",
        "     FLARING OPERATIONS DATA : (averages)",
        "     ====================================\r\n",
        " Limit | Restrictions |Flare used|Duration| Volume |Shutdowns|Shutdown| Downtime",
        "  ID   |{0,-9},{1,-4}| per year | % year |{2,-8}|per year | % year |  % prod.",
        " ------|--------------|----------|--------|--------|---------|--------|---------",
        "{0,5}  | {1,8},{2,4}|{3,8}  |{4,7} |{5,8}|{6,8} |{7,7} |{8,8}"
        };
        /// <summary>
        /// The second heading line takes the MTBF unit as {0}. Rows take five values, all
        /// right-justified except the element type, which is left-justified in 21 characters.
        /// {4,12} right-aligns the MTBF, so 3.75 prints as eight spaces followed by "3.75".
        /// </summary>
        public static string[] GRP019Lines = new string[]{
        "\r\nGRP19",
        "     Element Type CRITICALITY DATA",
        "     =============================\r\n",
        "        Element Type       | Relative  | Nr. Failures| Production |   MTBF",
        "         description       | Losses %  |     mean    | Downtime % |   ({0})",
        " --------------------------|-----------|-------------|------------|-----------",
        "      {0,-21}|{1,10} |{2,9}    |{3,11} |{4,12}"
        };
        /// <summary>
        /// Rows take four values, and the description {1,-46} is left-justified in 46 characters to
        /// fill the wide Description column. Replacements and failures use {2,8} and {3,8}, so a
        /// count of 12 prints as six spaces and "12".
        /// </summary>
        public static string[] GRP020Lines = new string[]{
        "\r\nGRP20",
        "     OPPORTUNITY MAINTENANCE DATA : (averages)",
        "     =========================================\r\n",
        "    Element|                Description                    |  OPPORTUNE   |  Unscheduled",
        "      Id   |                                               | Replacements |    Failures",
        "     ------|-----------------------------------------------|--------------|--------------",
        "     {0,4}  | {1,-46}|{2,8}      |{3,8}"
        };
        /// <summary>
        /// Planned-maintenance rows take six values. The second heading line embeds {0,-3} in "Life
        /// ({0,-3})", so a three-letter unit such as "hrs" fills the slot exactly, while "d"
        /// becomes "d  " and keeps the closing parenthesis in place.
        /// </summary>
        public static string[] GRP021Lines = new string[]{
        "\r\nGRP21",
        "     PLANNED MAINTENANCE DATA : (averages)",
        "     =======================================\r\n",
        " Element|                Description                    |Character.| Renewal | Planned  | Unscheduled",
        "   ID   |                                               |Life ({0,-3})|  Freq.  | Renewals |  Failures",
        "  ------|-----------------------------------------------|----------|---------|----------|------------",
        " {0,6} | {1,-46}|{2,9} |{3,7}  |{4,7}   |{5,9}"
        };
        /// <summary>
        /// The second heading line takes two unit labels: {0,-7} before ", yr" and {1,-5} before
        /// "/yr". The row's constraint column {1,7},{2,4} joins two values with a literal comma.
        /// The trailing note refers to columns by number (Col. 4 and Col. 7), so reordering the
        /// row's columns would leave the note describing the wrong ones.
        /// </summary>
        public static string[] GRP022Lines = new string[]{
        "\r\nGRP22",
        "     BYPASS OPERATIONS DATA : (averages)",
        "     ===================================\r\n",
        "       Bypass       |Constraints | Used  |Duration| Volume |Shutins| Downtime",
        "     Description    |{0,-7}, yr |per yr | % year |{1,-5}/yr|per yr |  % prod.",
        "--------------------|------------|-------|--------|--------|-------|---------",
        "{0,-20}|{1,7},{2,4}|{3,7}|{4,7} |{5,8}|{6,7}|{7,8}",
        "\r\nNote : Col. 4 above is the true runtime estimate accounting for host unit overcapacity cf.\r\n       Maximum Potential runtime given in the Passive Redundancy table.\r\n       Col. 7 above includes losses due to insufficient bypass capacity as well as any \r\n       shut-in downtime due to constraints set on use of bypasses"
        };
        /// <summary>
        /// The Volume heading takes its unit as {0,-7}. Rows take nine values. The full-up and
        /// empty data each pair a count with a duration percentage, as {4,5} {5,6} and {6,5} {7,6},
        /// and the last field {8} has no width because it ends the line.
        /// </summary>
        public static string[] GRP025Lines = new string[]{
        "\r\nGRP25",
        "      BUFFER EFFICIENCY SUMMARY",
        "      =========================\r\n",
        "                               |   | Volume  | Initial |Full-up Data| Empty Data |% Av.",
        "          Buffer ID            |Nr.|  {0,-7}|  Level  | nr %duratn.| nr %duratn.|Level",
        " ------------------------------|---|---------|---------|------------|------------|------",
        " {0,-30}|{1,3}|{2,9}|{3,9}|{4,5} {5,6}|{6,5} {7,6}| {8}"
        };
        /// <summary>
        /// Each reason line takes one count, right-justified in four characters, so a count above
        /// 9999 widens its line instead of being cut. The last line takes the count for
        /// combinations of the reasons above it.
        /// </summary>
        public static string[] GRP0160Lines = new string[]{
        "\r\nGRP160",
        "     REASONS for BUFFERS FILLING",
        "     ===========================",
        "     Nr. Top-outs due to bad weather preventing export : {0,4}",
        "     Nr. Top-outs due to mechanical downtime           : {0,4}",
        "     Nr. Top-outs due to queuing for segregated loads  : {0,4}",
        "     Nr. Top-outs due to late arrival of shuttle       : {0,4}",
        "     Nr. Tanks full at start of simulation             : {0,4}",
        "     Nr. Top-outs due to combinations of above         : {0,4}"
        };
        /// <summary>
        /// In the seasonal loading table the year row takes six values: the year, four seasons and
        /// the total. The Total row takes five values because its label is literal text, so its {0}
        /// is the Spring figure, not a year. The separator appears as its own entry again before
        /// the totals.
        /// </summary>
        public static string[] GRP0170Lines = new string[]{
        "\r\nGRP170",
        "     SHUTTLE TANKER STATISTICS",
        "     ==========================\r\n",
        "     Loading Operations Summary",
        "     --------------------------\r\n",
        "     Year | Spring | Summer | Autumn | Winter || Total",
        "     -----|--------|--------|--------|--------||-------",
        "      {0,3} | {1,6} | {2,6} | {3,6} | {4,6} || {5,6}",
        "     -----|--------|--------|--------|--------||-------",
        "    Total | {0,6} | {1,6} | {2,6} | {3,6} || {4,6}"
        };
        /// <summary>
        /// The export summary is built from fragments. " Year", " {0,3} " and " Totl" form the left
        /// column, and each "|..." entry is one 15-character cell per product; for example "|{0,3}
        /// {1,10}" is 1+3+1+10 = 15 for loads and volume. The last entry is a full-width underline
        /// covering four cells.
        /// </summary>
        public static string[] GRP0171Lines = new string[]{
        "\r\nGRP171",
        "     Shuttle Export Summary",
        "     ----------------------\r\n",
        " Year",
        "|{0,-16}",
        "     ",
        "|Loads  Volume ",
        " ----",
        "|--------------",
        " {0,3} ",
        "|{0,3} {1,10}",
        " Totl",
        "|{0,3} {1,10}",
        " ----|--------------|--------------|--------------|--------------"
        };
        /// <summary>
        /// Uses the same fragment layout as the export summary, but with one value per cell: "|
        /// {0,10}   " is 1+1+10+3 = 15 characters, the same width as "|Days on Locn. ". The "No
        /// Mechanical Downtime" line takes no value.
        /// </summary>
        public static string[] GRP0172Lines = new string[]{
        "\r\nGRP172",
        "     Tanker On Location Summary",
        "     --------------------------\r\n",
        " Year ",
        "|{0,-14}",
        "      ",
        "|Days on Locn. ",
        " -----",
        "|--------------",
        "  {0,3} ",
        "| {0,10}   ",
        " Total",
        "| {0,10}   ",
        "     No Mechanical Downtime in current Model",
        " -----|--------------|--------------|--------------|--------------"
        };
        /// <summary>
        /// Each yearly cell "|{0,5}  {1,10}" takes excess days then cost and is 1+5+2+10 = 18
        /// characters, the same as "|  &gt;Lay dys Cost  ". The two closing lines take one value
        /// each: days in {0,9} and cost in {0,11}.
        /// </summary>
        public static string[] GRP0173Lines = new string[]{
        "\r\nGRP173",
        "     Tanker Demurrage Summary",
        "     ------------------------\r\n",
        " Year ",
        "|{0,-17}",
        "      ",
        "|  >Lay dys Cost  ",
        " -----",
        "|-----------------",
        " {0,4} ",
        "|{0,5}  {1,10}",
        " Total",
        "|{0,5}  {1,10}",
        "\r\n     Total Demurrage Estimate over life  ",
        "     Excess days over permitted laytime : {0,9}",
        "     Aggregate demurrage costs          : {0,11}"
        };
        /// <summary>
        /// Weather arrival delays reuse the seasonal layout: six values on a year row and five on
        /// the Total row, whose label is literal. The closing note, with its embedded breaks, takes
        /// no values.
        /// </summary>
        public static string[] GRP0174Lines = new string[]{
        "\r\nGRP174",
        "     Weather Delays on Arrival",
        "     -------------------------\r\n",
        "     Year | Spring | Summer | Autumn | Winter || Total",
        "     -----|--------|--------|--------|--------||-------",
        "      {0,3} | {1,6} | {2,6} | {3,6} | {4,6} || {5,6}",
        "     -----|--------|--------|--------|--------||-------",
        "    Total | {0,6} | {1,6} | {2,6} | {3,6} || {4,6}",
        "\r\n     Note : Arrival delays above includes all instances\r\n           ie. including those causing shut-in\r\n"
        };
        /// <summary>
        /// Loading interrupts use the same seasonal year and Total templates, with the same
        /// six-versus-five argument split.
        /// </summary>
        public static string[] GRP0175Lines = new string[]{
        "\r\nGRP175",
        "     Loading Interrupts Summary",
        "     --------------------------\r\n",
        "     Year | Spring | Summer | Autumn | Winter || Total",
        "     -----|--------|--------|--------|--------||-------",
        "      {0,3} | {1,6} | {2,6} | {3,6} | {4,6} || {5,6}",
        "     -----|--------|--------|--------|--------||-------",
        "    Total | {0,6} | {1,6} | {2,6} | {3,6} || {4,6}"
        };
        /// <summary>
        /// The percentage line takes one value, the three duration lines each take a value and its
        /// unit as {0,7} {1}, and the count line takes one value. The last entry is a plain message
        /// with no values.
        /// </summary>
        public static string[] GRP0176Lines = new string[]{
        "\r\nGRP176",
        "     Weather Downtime Statistics :-\r\n",
        "          Average weather downtime / yr  :{0,7} %",
        "          Minimum shutdown duration      :{0,7} {1}",
        "          Maximum shutdown duration      :{0,7} {1}",
        "          Average shutdown duration      :{0,7} {1}",
        "          Average nr. shutdowns/yr       :{0,7}",
        "\r\n     No Mechanical Downtime in current Model",
        };
        /// <summary>
        /// Here "hrs." is fixed in the duration text, so each duration line takes one value, unlike
        /// the weather table where the unit is an argument. Contributor rows take four values: an
        /// element name left-justified in 24 characters and three right-justified figures.
        /// </summary>
        public static string[] GRP0177Lines = new string[]{
        "\r\nGRP177",
        "     Mechanical Downtime Statistics :-\r\n",
        "          Average mechanical downtime/yr :{0,7} %",
        "          Minimum shutdown duration      :{0,7} hrs.",
        "          Maximum shutdown duration      :{0,7} hrs.",
        "          Average shutdown duration      :{0,7} hrs.",
        "          Average nr. shutdowns/yr       :{0,7}",
        "\r\n     Note : Mechanical downtime recorded when export capacity is\r\n            zero and tanker berthed - partial losses do not\r\n            contribute until they affect production\r\n\r\n",
        "     Mechanical Downtime Contributors :-\r\n",
        "               Element         |  Nr. Occs. |Abs. Dtime.%|Rel. Dtime.%",
        "     --------------------------|------------|------------|------------",
        "       {0,-24}|{1,10}  |{2,10}  |{3,10}"
        };
        /// <summary>
        /// The tank line takes the tank reference as {0}. Each statistic after it is formatted on
        /// its own, and the three duration lines take a unit as {1}.
        /// </summary>
        public static string[] GRP0178Lines = new string[]{
        "\r\nGRP178",
        "     Queuing Downtime Statistics :-\r\n",
        "     Tank ref : {0}",
        "          Average queuing downtime / yr  :{0,7} %",
        "          Minimum shutdown duration      :{0,7} {1}",
        "          Maximum shutdown duration      :{0,7} {1}",
        "          Average shutdown duration      :{0,7} {1}",
        "          Average nr. shutdowns/yr       :{0,7}"
        };
        /// <summary>
        /// The count takes one value and each duration takes a value and a unit. The last entry is
        /// a complete sentence with no values, stating that no occasion occurred.
        /// </summary>
        public static string[] GRP0179Lines = new string[]{
        "\r\nGRP179",
        "     All Tanks Full (Simultaneously) Stats.",
        "     ======================================\r\n",
        "     Nr. Occasions per annum :{0,7}",
        "     Mean annual duration    :{0,7} {1}",
        "     Max Duration per life   :{0,7} {1}",
        "     Min Duration per life   :{0,7} {1}",
        "     There were NO occasions when all tanks were full simultaneously"
        };
        /// <summary>
        /// Arrival rows take eight values: a 20-character tanker ID, six early and late percentages
        /// in {n,5} fields, and the on-schedule percentage. The note's embedded \r\n breaks and
        /// indentation are part of the string.
        /// </summary>
        public static string[] GRP0180Lines = new string[]{
        "\r\nGRP180",
        "     Shuttle Arrivals Summary",
        "     ========================\r\n",
        "                     | Early Arrivals (%) | Late  Arrivals (%) | Arrivals On",
        "      Tanker  ID     |< 6hrs|6-12hr|>12hrs|< 6hrs|6-12hr|>12hrs| Schedule (%)",
        " --------------------|------|------|------|------|------|------|-------------",
        " {0,-20}|{1,5} |{2,5} |{3,5} |{4,5} |{5,5} |{6,5} |   {7,5}",
        "\r\n     Note : Early and late arrival statistics are\r\n            over and above allowable nominal range\r\n            used for demurrage calculations."
        };
        /// <summary>
        /// The first line takes two times, the second line one, the count line one, and the two
        /// delay lines a value plus a unit. The delay fields use {0,9}, one character wider than
        /// the {0,8} used for the count.
        /// </summary>
        public static string[] GRP0181Lines = new string[]{
        "\r\nGRP181",
        "     Night Berthing Constraints",
        "     ==========================\r\n",
        "     No Night Berthing between  {0,8} and {1,8}",
        "     Earliest loading commences {0,8}",
        "     Nr. Night Berthing delays  : {0,8}",
        "     Aggregate delay time       : {0,9} {1}",
        "     Average annual delay time  : {0,9} {1}"
        };
        /// <summary>
        /// The first three lines are queuing totals: a count, then two lines with a value and unit.
        /// In the yearly segregated-load table the second heading takes two unit labels, the year
        /// row takes seven values, and the Total row takes four, because the Max Vol. column is
        /// blank on totals and the label is literal.
        /// </summary>
        public static string[] GRP0182Lines = new string[]{
        "\r\nGRP182",
        "     Segregated Export Statistics",
        "     ============================\r\n",
        "     Nr. Occasions tankers queuing at berth :{0,10}",
        "     Aggregate queuing time at berth        :{0,10} {1}",
        "     Longest waiting time in queue          :{0,10} {1}",
        "     Segregated Load Summary",
        "     =======================\r\n",
        "  Tank ref : {0}",
        "      | Max Vol. |Nr. Loads| Vol. Exported | Nr. Berth |Agg. Duratn| Max Duratn",
        "  Year|   {0,-7}|         |     {1,-7}   |   Delays  |   hours   |   hours",
        "  ----|----------|---------|---------------|-----------|-----------|------------",
        "  {0,3} |{1,9} |{2,7}  | {3,12}  |{4,10} |{5,10} |{6,10}",
        "  ----|----------|---------|---------------|-----------|-----------|------------",
        " Total|          |{0,7}  | {1,12}  |{2,10} |{3,10} |"
        };
        /// <summary>
        /// Holds three single-line statistics: a count, then two durations, each followed by its
        /// unit in {1}.
        /// </summary>
        public static string[] GRP0183Lines = new string[]{
        "\r\nGRP183",
        "     Concurrent Loading Operations Summary",
        "     =====================================\r\n",
        "     Av. nr. of concurrent loads / year       : {0,7}",
        "     Av. total duration of concurrent ops/yr. : {0,7} {1}",
        "     Maximum duration of concurrent operations: {0,7} {1}"
        };
        /// <summary>
        /// The berth occupancy table is built from fragments. " Year |", " {0,3} |" and " Total|"
        /// start the rows, " {0,-16}" heads each berth column, and "{0,-6}. {1,-9}" (6+2+9 = 17
        /// characters) holds a count and days, with a copy led by a pipe for later columns. The
        /// last two entries are full heading and underline lines for the fixed totals layout.
        /// </summary>
        public static string[] GRP0184Lines = new string[]{
        "\r\nGRP184",
        "     Berth Occupancy Statistics",
        "     ==========================\r\n",
        " Year |",
        " {0,-16}",
        "| Concurrent Loads",
        "      |",
        "   Nr.    Days",
        "------|",
        "-----------------",
        "|----------------",
        " {0,3} |",
        "{0,-6}. {1,-9}",
        "|{0,-6}. {1,-9}",
        " Total|",
        "      |    Nr.    Days      Nr.    Days  |    Nr.    Days  ",
        "------|----------------------------------|----------------"
        };
        /// <summary>
        /// The second heading takes the mobilisation range unit, and rows take eight values,
        /// printing the range as {2,-6} {3,-6}. Later entries hold a spares table of six values,
        /// with lead time written as "{2,3}. -{3,3}.", six category headings, and a per-year usage
        /// row whose {1} is unaligned. Six category names follow in the same order as the headings,
        /// then a wider variant of the first table that adds a base-location column {8}.
        /// </summary>
        public static string[] GRP030Lines = new string[]{
        "\r\nGRP30",
        "     RESOURCE UTILIZATION SUMMARY",
        "     ============================\r\n",
        "  group description   |nr in|  mob range  |availability |% usage|nr. of|nr. of",
        "                      |group|   ({0})     |   type      | group |mobils|repairs",
        " ---------------------|-----|-------------|-------------|-------|------|-------",
        "   {0,-19}|{1,3}. |{2,-6} {3,-6}|{4,-13}|{5,6} |{6,5} |{7,6}",
        "\r\n     WARNING : This model contains conditional repair delay distributions,\r\n               utilities maintaining these will have an error in their,\r\n               usage estimates.  Do not use for OPEX calcs.",
        "\r\n     Note : When using INTMOB INTernal MOBilisations\r\n            are not being counted for Vessels or Tools",
        "\r\n     CONSUMPTION OF SPARES (averages)",
        "     ================================\r\n",
        "       Part        | Nr. Held | Days Lead |  Total   | Nr. Occasions",
        "    Description    | in Stock | to Restock| Nr. Used | Repairs Held-Up",
        " ------------------|----------|-----------|----------|----------------",
        " {0,-18}|{1,6}    | {2,3}. -{3,3}.|{4,8}  |{5,9}",
        "\r\n     ANNUAL USE OF SERVICES: (averages)",
        "    ==================================\r\n\r\n",
        "      SERVICES ARE CATEGORISED AS FOLLOWS :-\r\n\r\n         MANPOWER     SPARES\r\n         TOOLS        VESSELS\r\n         GROUP        MISC.\r\n\r\n      LEGEND :-\r\n\r\n         U - % av. utilisation/annum/group member\r\n         M - Nr. of mobilisations/annum\r\n         R - Nr. of repairs or replacements/annum\r\n         F - Total nr. of failures of utility/annum\r\n         Note : M,R & F rounded to nearest whole number\r\n",
        "\r\n VESSELS  :",
        "\r\n MANPOWER :",
        "\r\n SPARES   :",
        "\r\n GROUP    :",
        "\r\n TOOLS    :",
        "\r\n MISC.    :",
        " ==========\r\n",
        "     utility          | year of system life",
        "    description       |",
        " ---------------------|",
        "  {0,-18}|{1}|  {2,4} {3,4} {4,4} {5,4} {6,4}",
        "Vessels",
        "Manpower",
        "Spares",
        "Group",
        "Tools",
        "Miscellaneous",
        "  group description                    |nr in|  mob range  |availability |% usage|nr. of|nr. of |  base",
        "                      |group|   ({0})     |   type      | group |mobils|repairs|location",
        " --------------------------------------|-----|-------------|-------------|-------|------|-------|--------",
        "   {0,-36}|{1,3}. |{2,-6} {3,-6}|{4,-13}|{5,6} |{6,5} |{7,6} | {8}"
        };
        /// <summary>
        /// The count line takes one value in {0,5}. Contributor rows take three values; the
        /// description {1} is unaligned and follows a literal space, so it must already be 26
        /// characters long to fill the 27-character Description column.
        /// </summary>
        public static string[] GRP0301Lines = new string[]{
        "\r\nGRP301",
        "     Shift Overrun Summary - Jobs Completed (averages/life-cycle)",
        "     ======================================\r\n",
        "     Average number of jobs completed using maximum overrun of shift :{0,5}",
        "\r\n     Main Contributors :-\r\n",
        "      Element ID |        Description        | Nr. of Occasions",
        "     ------------|---------------------------|-----------------",
        "     {0,8}    | {1}|{2,10}"
        };
        /// <summary>
        /// Has the same shape as the jobs table: one count line and three-value contributor rows
        /// whose {1} needs 26 characters. Only the occasions field differs, "     {2,5}" instead of
        /// {2,10}, and both are ten characters wide.
        /// </summary>
        public static string[] GRP0302Lines = new string[]{
        "\r\nGRP302",
        "     Shift Overrun Summary - Extra Mobilisations (averages/life-cycle)",
        "     ===========================================\r\n",
        "     Average number of extra mobilisations requiring next-day overrun :{0,5}",
        "\r\n     Main Contributors :-\r\n",
        "      Element ID |        Description        | Nr. of Occasions",
        "     ------------|---------------------------|-----------------",
        "     {0,8}    | {1}|     {2,5}"
        };
        /// <summary>
        /// The {0} line names the group above the columns. Year rows take fifteen values, {0} to
        /// {14}. The Mean row takes fourteen because its label replaces the year, SDev takes three
        /// (CM and PM hours only) and Tot. takes five. The closing note has no values.
        /// </summary>
        public static string[] GRP0303Lines = new string[]{
        "\r\nGRP303",
        "     Group Maintenance Statistics",
        "     ============================\r\n",
        "     |   {0}",
        " Year|  CM hrs  |       PM hrs        | Nr.| Nr.| Nr.|Max.|     Skill Mix (%)",
        "     |  total   |   used   |   free   |Mobs|Reps|Qued|Busy|Mec Ele Ins Inp Ope Spe Gen",
        " ----|----------|----------|----------|----|----|----|----|---|---|---|---|---|---|---|",
        " {0,3} |{1,10}|{2,10}|{3,10}|{4,3} |{5,3} |{6,3} |{7,3} |{8,3}|{9,3}|{10,3}|{11,3}|{12,3}|{13,3}|{14,3}|",
        " Mean|{0,10}|{1,10}|{2,10}|{3,3} |{4,3} |{5,3} |{6,3} |{7,3}|{8,3}|{9,3}|{10,3}|{11,3}|{12,3}|{13,3}|",
        " SDev|{0,10}|{1,10}|{2,10}|    |    |",
        " Tot.|{0,10}|{1,10}|{2,10}|{3,4}|{4,4}|\r\n",
        "     Note :\r\n            Manhours expended above include mobilisation times\r\n            if < 1 day, this can be modified via keyword MOB2UT\r\n            Skill Mix calcs are weighted to nr reqd./job and frequency.\r\n            When reviewing hours free allow for crew travel time\r\n"
        };
        /// <summary>
        /// After the currency line, the fragments " {0,-12} |", "  {0,10}  |" and the separator
        /// fragments at the end build year-by-year utility cost columns beside the "Year |"
        /// fragments. Subsystem rows take three values and their Total line two. Annual table rows
        /// take five values (year, chargeable, overheads, total and ratio), and the Totals row
        /// takes four.
        /// </summary>
        public static string[] GRP035Lines = new string[]{
        "\r\nGRP35",
        "     Maintenance Cost Estimates",
        "     ==========================\r\n",
        "     Currency : {0}",
        "\r\n\r\n     Maintenance Utility Costs : ",
        "     ===============================\r\n",
        "       Year    |",
        "     ----------|",
        "       {0,4}    |",
        "     ==========|",
        "       Total   :",
        "\r\n\r\n     Equipment Maintenance Costs per Subsystem",
        "     =========================================\r\n",
        "           Subsystem           |    Mean Annual Cost  |  Nr. items not costed ",
        "     --------------------------|----------------------|---------------------- ",
        "     {0,-26}|{1,15}       |{2,12}",
        "     --------------------------|----------------------|---------------",
        "                         Total |{0,15}       |{1,12}",
        "\r\n\r\n     Annual Operating Cost Estimates",
        "     =================================\r\n",
        "  Year | Chargeable Costs | Support Overheads|      Total       | O/head Ratio",
        " ------|------------------|------------------|------------------|---------------",
        " {0,5} |   {1,12}   |   {2,12}   |   {3,12}   |{4,8}",
        " ======|==================|==================|==================|==============",
        " Totals|   {0,12}   |   {1,12}   |   {2,12}   |{3,8}",
        "\r\n     NOTE : Overhead costs relate to maintenance  utilities that\r\n            are on site support duty. The overhead is calculated\r\n            upon the utility groups day rate and the  number of\r\n            days that the group is available and idling.       \r\n            In practice idling time will be utilised for routine\r\n            non-critical jobs that have not been included in the\r\n            model.  There is a  trade-off between  idle time and\r\n            production  efficiency which can be determined for a\r\n            given system.                                      \r\n\r\n            Utilities chargeable to overheads are defined in the\r\n            input model cost data column 2 by adding  ,O  to the\r\n            utility ID\r\n",
        " {0,-12} |",
        "--------------|",
        "  {0,10}  |",
        "==============|",
        "  {0,10}  |"
        };
        /// <summary>
        /// Holds two transient tables. The first row takes four values (time, date, potential flow
        /// and sources); the second takes five, adding deferred flow. The date column is eight
        /// characters wide, so an eight-digit value fills {1,8} with no padding. The last four
        /// lines take a value and a unit, with reserves in a wider 12-character field.
        /// </summary>
        public static string[] GRP040Lines = new string[]{
        "\r\nGRP40",
        "    TRANSIENT FLOW SUMMARY :",
        "    ========================\r\n",
        "        Time   |   Date   |  Potential | Nr. of Producing",
        "        (yr)   | yymmddhh |  Flow (%)  |     Sources",
        "    -----------|----------|------------|-----------------",
        "  {0,12} | {1,8} | {2,8}   | {3,9}",
        "        Time   |   Date   |  Orig. Pot |  Deferred  | Nr. of Producing",
        "        (yr)   |          |  Flow (%)  | Pot. Flow  |     Sources     ",
        "    -----------|----------|------------|------------|-----------------",
        "  {0,12} | {1,8} | {2,8}   | {3,8}   | {4,9}",
        "    Extended life by     :{0,7} {1}",
        "    Original plateau end :{0,7} {1}",
        "    Extended plateau by  :{0,7} {1}",
        "    Recoverable reserves :{0,12}  {1}"
        };
        /// <summary>
        /// Holds several alternative productivity tables that can be told apart only by index:
        /// plain, with actual production volume and unit, buffered, boosted, nominal-capacity, and
        /// simpler buffered and boosted forms. Each variant's unit heading has its own {0} and {1},
        /// and the row after it matches; the volume variant's row, for example, takes seven values,
        /// {0} to {6}. The buffered and boosted heading lines sit next to each other and share the
        /// unit line and row that follow.
        /// </summary>
        public static string[] GRP042Lines = new string[]{
        "\r\nGRP42",
        "     SYSTEM PERFORMANCE",
        "     ==================\r\n",
        "     PRODUCTIVITY-EFFICIENCY REPORT",
        "     ------------------------------\r\n",
        "   Time |  Potential  |  Required   |   Actual   | Losses | Normalised",
        "  (yrs) |  (%) Eff.   |  (%) Eff.   |  (%) Eff.  |  (%)   | Col4/Col2",
        " =======|=============|=============|============|========|============",
        "{0,7} |{1,10}   |{2,10}   |{3,9}   |{4,7} |{5,8}",
        " ----------------------------------------------------------------",
        "   Time |  Potential  |  Required   |   Actual Production    |   Losses   |Normalised",
        "  (yrs) |  (%) Eff.   |  (%) Eff.   |  (%) Eff.    {0,-10}|   {1,-9}|Col4/Col2",
        " =======|=============|=============|========================|============|==========",
        "{0,7} |{1,10}   |{2,10}   |{3,9}  {4,11}  | {5,11}|{6,7}",
        " -----------------------------------------------------------------------------",
        "   Time | Potential | Required  |   Basic   |     Buffered Production     |    Losses",
        "   Time | Potential | Required  |   Basic   |    Boosted   Production     |    Losses",
        "  (yrs) | (%) Eff.  | (%) Eff.  |  (%) Eff. |   (%)     {0,-8}  gain %  |     {1}",
        " =======|===========|===========|===========|=============================|=============",
        "{0,7} |{1,9}  |{2,9}  |{3,9}  |{4,8} {5,11} {6,8}|  {7,11}",
        " (w.r.t. Nominal Design Capacity)",
        "   Time |  Potential  |   Basic   |     Boosted       | Losses | Normalised",
        "  (yrs) |  (%) Eff.   |  (%) Eff. |   (%)  |   gain   |  (%)   | col4/col2",
        " =======|=============|===========|========|==========|========|============",
        "{0,7} |{1,10}   |{2,9}  |{3,8}|{4,9} |{5,7} |{6,7}",
        " ------------------------------------------------------------------",
        "   Time | Potential |   Basic   |       Boosted Production      | Losses | Normalised",
        "  (yrs) | (%) Eff.  | (%) Eff.  |   (%)       {0,-8}  gain %  |  (%)   |  col4/col2",
        " =======|===========|===========|===============================|========|===========",
        "{0,7} |{1,9}  |{2,9}  |{3,8}  {4,11} {5,8} |{6,7} |{7,7}",
        " -----------------------------------------------------------------------------",
        "   Time |  Potential  |  Required   |   Basic   |    Buffered     |  Losses",
        "  (yrs) |  (%) Eff.   |  (%) Eff.   |  (%) Eff. |  (%)   | gain   |   (%)",
        " =======|=============|=============|===========|========|========|========",
        "{0,7} |{1,10}   |{2,10}   |{3,9}  |{4,8}|{5,7} |{6,7}",
        "   Time |  Potential  |  Required   |   Basic   |    Boosted      |   Losses",
        "  (yrs) |  (%) Eff.   |  (%) Eff.   |  (%) Eff. | (%)    | gain   |   (%)",
        " =======|=============|=============|===========|========|========|========",
        "{0,7} |{1,10}   |{2,10}   |{3,9}  |{4,8}|{5,7} |{6,7}"
        };
        /// <summary>
        /// Every line is literal text with no format items, so passing it through String.Format
        /// returns it unchanged.
        /// </summary>
        public static string[] GRP0150Lines = new string[]{
        "\r\nGRP150",
        "     PRODUCTION STATISTICS",
        "     =====================\r\n",
        "                     |          |  Volume  |  Volume",
        "      Reference      |   Type   |  by  %   |   bbls",
        " --------------------|----------|----------|----------",
        " Feedstock           |  source  |  97.684  |  0.17827E+09",
        "     MASS BALANCE CHECK  (+)sum of sources :  97.684 %  0.17827E+09 bbls",
        "                         (-)sum of exports :  97.684 %  0.17827E+09 bbls",
        "                          ---------------------------",
        "                                   delta   :   0.000 %\r\n",
    };
        /// <summary>
        /// As in the production statistics above, every line, including the product row, is fixed
        /// text with no format items.
        /// </summary>
        public static string[] GRP0151Lines = new string[]{
        "\r\nGRP151",
        "     MULTI-PRODUCT PRODUCTION SUMMARY",
        "     ================================\r\n",
        "                     |           | Volume Produced |   Revenue   | Lost Revenue",
        "      Product        |Stream Ref.|     mean        |  $          |  $",
        " --------------------|-----------|-----------------|-------------|--------------",
        " Feedstock           |    p000   | .178273E+09 bbls| .285268E+10 | .674797E+08"
        };
        /// <summary>
        /// The first heading takes the recovered-volume unit, and rows take eight values. The
        /// Network Boosting line uses C printf specifiers instead of composite items: %6.1f, %8.2f
        /// and %9.1f, which are fixed-point with one, two and one decimals. String.Format would
        /// print those specifiers literally. The notes take no values.
        /// </summary>
        public static string[] GRP043Lines = new string[]{
        "\r\nGRP43",
        "     PRODUCTION OPERATIONS RECOVERY SUMMARY",
        "     ======================================\r\n",
        "                     | Nr.  | Not  | Nr.  | Nr.  | Nr.  |  Total   |Vol {0}",
        "      Reference      |Reqd. |Avail.| Used |Trans.|Empty |Duration %|Recovered",
        " --------------------|------|------|------|------|------|----------|---------",
        " {0,-19} |{1,6}|{2,6}|{3,6}|{4,6}|{5,6}|{6,8}  |{7,9}",
        " Network Boosting    |      |      |%6.1f|      |      |%8.2f  |%9.1f",
        "Notes : Nr used and Not Avail. above are now counted per contract period as opposed to per event transition.\r\n        Once empty a Gas Bank cannot be used until it is back in credit.\r\n        Not Avail. statistics include bank unavailable, bank empty and bank cannot assist due to equipment failures."
        };
        /// <summary>
        /// Holds three availability layouts: occurrence only, with three values per row; unbuffered
        /// versus buffered; and unboosted versus boosted, with five values per row. The "{0,5}" row
        /// is an alternative interval format for the buffered table. The "100 +" row takes four
        /// values because its interval label is literal.
        /// </summary>
        public static string[] GRP045Lines = new string[]{
        "\r\nGRP45",
        "     AVAILABILITY DATA",
        "     ------------------\r\n",
        "      Production  |    Occurrence Data",
        "       Interval   | (% Life)  | Nr. Transitions",
        "     -------------|-----------|----------------",
        "       {0,-9}  |{1,8}   |{2,6}",
        "      Production  |   Unbuffered Data    |    Buffered Data",
        "       Interval   | (% Life)  | Transits | (% Life)  | Transits",
        "     -------------|-----------|----------|-----------|-----------",
        "       {0,-9}  |{1,8}   |{2,6}    |{3,8}   |{4,6}",
        "       {0,5}      |{1,8}   |{2,6}    |{3,8}   |{4,6}",
        "      Production  |   Unboosted Data     |     Boosted Data",
        "       Interval   | (% Life)  | Transits | (% Life)  | Transits",
        "     -------------|-----------|----------|-----------|-----------",
        "       {0,-9}  |{1,8}   |{2,6}    |{3,8}   |{4,6}",
        "       100 +      |{0,8}   |{1,6}    |{2,8}   |{3,6}"
        };
        /// <summary>
        /// The customer line takes a name, and the heading's {0,-7} takes the cumulative unit.
        /// Monthly rows take nine values, all right-justified; for example {1,7} with 3 gives six
        /// spaces then "3".
        /// </summary>
        public static string[] GRP185Lines = new string[]{
        "\r\nGRP185",
        "CUSTOMER FLEET SUMMARY",
        "======================\r\n",
        " Customer : {0}\r\n",
        "|----------|----------|------------|----------|---------------|---------|---------|--------------|--------------|",
        "|  Month   |Nr. Loads |Cum. {0,-7}|Loading   |Round Tripping |Queueing | Idling  | Connection   | Berthing     |",
        "|          |          |            |  days    |      days     |   days  |   days  | Times (days) | Delays(days) |",
        "|----------|----------|------------|----------|---------------|---------|---------|--------------|--------------|",
        "| {0,7}  | {1,7}  | {2,9}  | {3,8} | {4,10}    |{5,8} |{6,8} | {7,10}   | {8,10}   |"
        };
        /// <summary>
        /// Each statistic line is a separate template selected by position. Several lines take a
        /// mean {0} and a deviation {1}, for example "{0}  %  +/- {1,6} %", so the deviation
        /// appears after "+/-". The final entry is a strftime-style date pattern, not a composite
        /// format.
        /// </summary>
        public static string[] GRP050Lines = new string[]{
        "\r\nGRP50",
        "\r\n     PERFORMANCE SUMMARY ( with respect to Potential Efficiency )",
        "     ------------------------------------------------------------",
        "     potential efficiency          :{0}  %",
        "     required efficiency           :{0,8}  %",
        "     average efficiency            :{0}  %  +/- {1,6} %",
        "     average/required              :{0,8}  %",
        "     availability of max capacity  :{0}  %  +/- {1,6} %",
        "     total shutdown time           :{0}  %  +/- {1,6} %",
        "     off-line shutdowns            :{0,8}  %",
        "     average + off-line shutdowns  :{0,8}  %",
        "     conversion to potential from absolute  x  {0,7}",
        "     actual volume produced        : {0,11}  {1,-10} {2}",
        "     total revenue estimated       : 0.12119E+12  $",
        "     total quota losses            : {0,11}  {1}",
        "     total production losses       : {0,11}  {1,-10} {2}",
        "     average loss/annum            : {0,11}  {1,-10} {2}",
        "     buffer storage savings        :{0,7}   %",
        "     total volume flared           : {0,11}  {1}",
        "     total revenue estimated       : {0,11}  {1}",
        "     mutual exclusion/covert delays:{0,8} ({1})/({2})/item",
        "     Type 5 (loading delays)/yr.   :{0,8} days",
        "     gains from recovery operations: {0,11}  {1} {2,7} %",
        "     average nr. lost quotas/annum :{0,7}",
        "     freq. of quota losses/annum   :{0,7}",
        "     average nr. outages/annum     : {0,11}",
        "     average  duration of outages  : {0,11}  ({1})",
        "     longest  duration of outages  : {0,11}  ({1})",
        "     shortest duration of outages  : {0,11}  ({1})",
        "     no recorded outages",
        "     nr. ocs ramping occurred      : {0,6}",
        "     repair service losses         :{0,8} ({1})/({2})/item",
        "     total manhours expended       : {0,11}",
        "     lost revenue estimated        : {0,11}  {1}",
        "     Type 6 (repair delays)/yr.    : {0,7} {1}",
        "     Weather Dtime repair delays/yr: {0,7} {1}",
        "     repair delays from shift stops:{0,8} ({1})/element/life",
        "     total volume flared           : {0,11}  {1}",
        "     boosted inflow savings        :{0,7}   %",
        "     av. nr. underdelivery days/yr :   {0}",
        "     freq. of underdeliveries/yr   :   {0}",
        "     max nr. level 3 jobs on queue :   {0}",
        "     Reserves recovered            : {0,11}  {1}",
        "     Field life extended by        :{0,7}   {1}",
        "     Plateau rate extended by      :{0,7}   {1}",
        "     potential sales efficiency    :{0,8}  %{1,12} {2} / {3}",
        "     vol swell delta feeds & sales :{0,8}  %{1,12} {2}",
        "     NB Unallocated streams leading to loss in sales potential",
        "     A ~NORMAL~ steady-state has not been found, using utilisations at start-up as Norms",
        "     total secondary production    : {0,11}  {1,-10} {2}",
        "     total tertiary production     : {0,11}  {1,-10} {2}",
        "\r\n     COMPUTING DATA :-",
        "     =================\r\n",
        "     Total nr. of events  : {0,10}",
        "     Computer usage       : {0,10} CPU seconds",
        "     Run started at       :   {0,-8}     {1,-9}",
        "     Run finished at      :   {0,-8}     {1,-9}",
        "%H:%M:%S     %d-%b-%y"
        };
        /// <summary>
        /// Rows take six values: reference, type, and the volume and flare figures, each as a
        /// percentage plus an amount. The heading's {0,-9} and {1} take unit labels. The
        /// mass-balance lines take a percentage, a volume and a unit, while the delta line takes
        /// only the percentage. The final note is plain text with embedded breaks.
        /// </summary>
        public static string[] GRP421Lines = new string[]{
        "\r\nGRP421",
        "     PRODUCTION STATISTICS",
        "     =====================\r\n",
        "                  |          |  Volume  |   Volume    |  Flared  |   Flared    ",
        "      Reference   |   Type   |  by  %   |    {0,-9}|  by  %   |   {1}",
        " -----------------|----------|----------|-------------|----------|-------------",
        " {0,-16} | {1,-9}|{2,8}  |{3,12} |{4,8}  |{5,12} ",
        "     MASS BALANCE CHECK :   sum of feeds   - {0,7} % {1,12} {2} ",
        "                            sum of exports - {0,7} % {1,12} {2}  ",
        "                            sum of flares  - {0,7} % {1,12} {2}  ",
        "                          ---------------------------",
        "                                   delta   - {0,7} %",
        "\r\n     NOTE : SYVENOR tracks feedstock mass balances. The\r\n            production statistics reported above relate\r\n            to equivalent feedstock volumes therefore to\r\n            convert these to multi-product data and apply a\r\n            yield factor to the appropriate stream.\r\n            Alternatively upgrade the model to TARO \r\n            which handles multi-product streams.\r\n"
        };
        /// <summary>
        /// The row takes eight values: reference, type, normal volume as percentage and amount,
        /// priority, number of make-ups, and make-up volume as percentage and amount. Two
        /// alternative mass-balance openings, for sources or for feeds, come before the shared
        /// component lines, each of which takes one percentage. " {0,12} {1}" pairs a value with
        /// its unit, and the last four entries are a warning and NB notes with no values.
        /// </summary>
        public static string[] GRP422Lines = new string[]{
        "\r\nGRP422",
        "     PRODUCTION STATISTICS",
        "     =====================\r\n",
        "                     |  Type  |   Normal Volume    | Pri |Make|  Make-up Volume   ",
        "      Reference      |        | by  % | {0,-11}|     |-ups|  (%) | {1,-11}",
        " --------------------|--------|-------|------------|-----|----|------|------------",
        " {0,-20}|{1,-8}|{2,7}|{3,11} |{4,4} |{5,4}|{6,6}|{7,11} ",
        "\r\nMASS BALANCE CHECK  (+)sum of sources : {0,7} %",
        "\r\nMASS BALANCE CHECK  (+)sum of feeds   : {0,7} %",
        "                    (+)delta tank vols: {0,7} %",
        "                    (-)sum of flares  : {0,7} %",
        "                     internal make-up : {0,7} %",
        "                    (-)sum of exports : {0,7} %",
        "                     ---------------------------",
        "                              delta   : {0,7} %",
        " {0,12} {1}",
        "\r\nWARNING :  Suggest that you investigate the reason for differences if using NPV calcs",
        "\r\nNB : Delta arises because make-up cannot be \r\n     apportioned to export branches due to \r\n     lack of MAX CAP data for these branches.",
        "\r\nNB : Line pack gains are not accounted in \r\n     mass flow balances.",
        "\r\nNB : Delta may be attributed to changes in the\r\n     buffer levels at start-up and end of the\r\n     simulation"
        };
        /// <summary>
        /// Holds two tables per customer. The contract-period row takes three values. The monthly
        /// histogram row takes fourteen: month, count, average duration, and eleven counts for
        /// delays over 0 up to over 10 days. Two-digit indices such as {10,7} do not change field
        /// width, so those cells line up with the earlier ones.
        /// </summary>
        public static string[] GRP186Lines = new string[]{
        "\r\nGRP186",
        "CUSTOMER DELAY SUMMARY",
        "======================\r\n",
        " Customer : {0}\r\n",
        "|----------|----------|------------|",
        "| Contract |  Nr of   | Nr of Lost |",
        "| Period   |  Delays  | Cargoes    |",
        "|----------|----------|------------|\r\n\r\n",
        "|  {0,6}  | {1,7}  | {2,8}   |",
        "|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|",
        "|   Month  |  Nr of   | Average  |          |          |          |          |          |          |          |          |          |          |          |",
        "|          |  Delays  | Duration | > 0 day  | > 1 day  | > 2 days | > 3 days | > 4 days | > 5 days | > 6 days | > 7 days | > 8 days | > 9 days | >10 days |",
        "|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|----------|",
        "|  {0,6}  | {1,7}  | {2,7}  | {3,7}  | {4,7}  | {5,7}  | {6,7}  | {7,7}  | {8,7}  | {9,7}  | {10,7}  | {11,7}  | {12,7}  | {13,7}  |"
        };
        /// <summary>
        /// Rows take seven values: tanker and customer names, each left-justified in 43 characters,
        /// and five times, each right-justified in 11.
        /// </summary>
        public static string[] GRP187Lines = new string[]{
        "\r\nGRP187",
        "     CARGO AVERAGES",
        "     ================================\r\n",
        "     |   Tanker                                   |   Customer                                 | Ave. Arrival  | Sched Arrival | Ave. Depart   | Sched Depart  | Ave. Delay    |",
        "     |                                            |                                            | Time          | Time          | Time          | Time          | Time          |",
        "     |--------------------------------------------|--------------------------------------------|---------------|---------------|---------------|---------------|---------------|",
        "     | {0,-43}| {1,-43}|{2,11}    |{3,11}    |{4,11}    |{5,11}    |{6,11}    |"
        };
        /// <summary>
        /// The title holds a C printf %4d, a four-wide integer for the simulation number, instead
        /// of a composite item, so it needs printf-style formatting. Rows take eight values, one
        /// more than the averages table, for departure earliness.
        /// </summary>
        public static string[] GRP188Lines = new string[]{
        "\r\nGRP188",
        "     CARGO TIMES (Simulation %4d)",
        "     ================================\r\n",
        "     |   Tanker                                   |   Customer                                 | Actual Arrival| Sched Arrival | Actual Depart | Sched Depart  | Actual Delay  | Earliness of  |",
        "     |                                            |                                            | Time          | Time          | Time          | Time          | Time          | Departure     |",
        "     |--------------------------------------------|--------------------------------------------|---------------|---------------|---------------|---------------|---------------|---------------|",
        "     | {0,-43}| {1,-43}|{2,11}    |{3,11}    |{4,11}    |{5,11}    |{6,11}    |{7,11}    |"
        };
        /// <summary>
        /// The simulations line takes one count. Rows take four values; the contributing events {3}
        /// are unaligned because they form the last column and can be any length.
        /// </summary>
        public static string[] GRPDS_MSR_TKFLines = new string[]{
        "\r\nGRP155",
        "     Tracking reasons for storage buffers to fill",
        "     Nr. Simulations :{0,4}",
        " Life  |  Time   |             Buffer             |  Contributing Events",
        " Cycle |  (yrs)  |               ID               |",
        "-------|---------|--------------------------------|----------------------",
        "{0,6} |{1,8} | {2,-31}| {3}"
        };
        /// <summary>
        /// Holds only a title and its underline, with no tag entry and no leading line break.
        /// </summary>
        public static string[] GRP061Lines = new string[]{
        "     TRANSIENT LOG",
        "     -------------",
        };
        /// <summary>
        /// Rows take six values: a 12-character code and a 30-character description separated by a
        /// literal colon, then CM, IPM and PMR hours and their total.
        /// </summary>
        public static string[] GRP016Lines = new string[]{
        "\r\nGRP16",
        "     MAINTENANCE WORKLOAD SUMMARY per ASSET",
        "     =========================================\r\n",
        "    Code    :         Description          | CM hrs|IPM hrs|PMR hrs| Total",
        "------------:------------------------------|-------|-------|-------|--------",
        "{0,-12}:{1,-30}|{2,7}|{3,7}|{4,7}|{5,8}"
        };
        /// <summary>
        /// Rows take fifteen values, {0} to {14}. Lead time is two values joined by a literal
        /// hyphen, {3,5}-{4,5}, so 10 and 20 give "   10-   20". The last four values are job-delay
        /// counts by category.
        /// </summary>
        public static string[] GRP200Lines = new string[]{
        "\r\nGRP200",
        "     CONSUMPTION OF SPARES (averages)",
        "     ================================\r\n",
        "       Part        |          Stores          | Nr. in| Days Lead |Restock|         Restock          |Reorder| Total| Total|   Nr.  |      Nr. Job Delays",
        "    Description    |         Location         | Stock |to Restock | Level |           from           |  Nr.  | Used | Moved|Restocks| Sched Unsch PMRs Pipe",
        " ------------------|--------------------------|-------|-----------|-------|--------------------------|-------|------|------|--------|----------------------",
        " {0,-18}| {1,-25}|{2,6} |{3,5}-{4,5}|{5,6} | {6,-25}|{7,6} |{8,5} |{9,5} |{10,6}  |{11,5} {12,4} {13,4} {14,4}"
        };
        /// <summary>
        /// Rows take thirteen values. Lead time again uses {4,5}-{5,5}, and the three job-delay
        /// counts are joined by commas as {10,4},{11,4},{12,4}.
        /// </summary>
        public static string[] GRP201Lines = new string[]{
        "\r\nGRP201",
        "USE of CONSUMABLES (averages)",
        "=============================",
        "    Consumable                      |       Stores        |  Max. Vol. | Units  | Days Lead | Refill | Reorder| Total   |   Nr.   |     Nr. Job Delays",
        "    Description                     |      Location       |  in Store  |        | to Refill | Level %|  Vol   | Vol Used| Refills | Sched Unsch PMRs",
        " -----------------------------------|---------------------|------------|--------|-----------|--------|--------|---------|---------|----------------------",
        " {0,-35}| {1,-20}|{2,11} | {3,-7}|{4,5}-{5,5}|{6,6}  |{7,7} |{8,7}  |{9,7}  |{10,4},{11,4},{12,4}"
        };
        /// <summary>
        /// {0} in the title and in the legend lines takes the reporting period word, so "{0} USE OF
        /// RESOURCES" and "U - % av. utilisation/{0}/group member" use the same value. The row "
        /// {0,-18}|%c|" mixes a composite item with a printf %c specifier. The six category names
        /// at the end follow the six category headings in the same order.
        /// </summary>
        public static string[] GRP202Lines = new string[]{
        "\r\nGRP202",
        "     {0} USE OF RESOURCES: (averages)   ",
        "     ==================================\r\n",
        "       RESOURCES ARE CATEGORISED AS FOLLOWS :-\r\n",
        "          ACCESSORIES  SAFETY",
        "          CREW         TRANSPORT",
        "          SPARES       CONSUMABLES\r\n",
        "       LEGEND :-\r\n",
        "          U - % av. utilisation/{0}/group member",
        "          M - Nr. of mobilisations/{0}",
        "          R - Nr. of repairs or replacements/{0}",
        "          F - Total nr. of failures of utility/{0}",
        "          Note : M,R & F rounded to nearest whole number\r\n",
        "\r\n ACCESSORIES:",
        "\r\n CREW       :",
        "\r\n SPARES     :",
        "\r\n SAFETY     :",
        "\r\n TRANSPORT  :",
        "\r\n CONSUMABLES:",
        " ============\r\n",
        "     utility          | {0} of system life",
        "    description       |",
        " ---------------------|",
        "  {0,-18}|%c|",
        "\r\n For CREW type utilities see Crew Maintenance Statistics in next section",
        "Accessories",
        "Crew",
        "Spares",
        "Safety",
        "Transport",
        "Consumables"
        };
        /// <summary>
        /// Year rows take nine values, Mean eight, SDev three and Tot. six. Each of these is
        /// shorter than a year row because its label replaces the year and trailing columns are
        /// left off.
        /// </summary>
        public static string[] GRP203Lines = new string[]{
        "\r\nGRP203",
        "     Crew Maintenance Statistics ",
        "     ===========================\r\n\r\n",
        "     |   {0}",
        " Year|CM hrs |IPM hrs|    PMR hrs    | Nr. | Nr. | Nr.  |PMRs  ",
        "     | total | total |  used |  free | Mob | Rep | PMR  |Qued ",
        " ----|-------|-------|-------|-------|-----|-----|------|-----",
        " {0,3} |{1,7}|{2,7}|{3,7}|{4,7}|{5,5}|{6,5}|{7,6}|{8,5}",
        " Mean|{0,7}|{1,7}|{2,7}|{3,7}|{4,5}|{5,5}|{6,6}|{7,5}",
        " SDev|{0,7}|{1,7}|{2,7}|",
        " Tot.|{0,7}|{1,7}|{2,7}|{3,7}|{4,5}|{5,5}|"
        };
        /// <summary>
        /// The {0,-25} heading line takes a group name. Trade rows take five values, with
        /// responsibility in {2,-2}, two characters wide. The note is plain text.
        /// </summary>
        public static string[] GRP204Lines = new string[]{
        "\r\nGRP204",
        "     Individual Trade Manhour Expenditure",
        "     ====================================\r\n",
        "                          |   {0,-25}",
        "          Trade           |Nr. Off|Resp.| Manhrs. Expended |  % Utilisation ",
        " -------------------------|-------|-----|------------------|---------------",
        " {0,-25}|{1,5}  |{2,-2}   |{3,13}     |{4,10}",
        "\r\n     Note : \r\n            Manhours expended above include mobilisation times\r\n            if < 1 day, this can be modified via keyword MOB2UT\r\n            Mandatory personnel are not included in the workload calcs."
        };
        /// <summary>
        /// The {0} line names the subject above the columns, and the second heading's {0,-6} takes
        /// the backlog unit. Period rows take seven values.
        /// </summary>
        public static string[] GRP205Lines = new string[]{
        "\r\nGRP205",
        "     Maintenance Workload Details ",
        "     ============================\r\n",
        "        |   {0}",
        " Period | CM hrs.|IPM hrs.|     PMR hrs.    | Backlog| PMR  |",
        "   Year | total  | total  |  used  |  free  | {0,-6} | Jobs |",
        " -------|--------|--------|--------|--------|--------|------|",
        " {0,6} |{1,8}|{2,8}|{3,8}|{4,8}|{5,8}|{6,5} | "
        };
        /// <summary>
        /// Location rows take six values, with the ratio {5,5} last. The Total line takes four
        /// values because it has no ratio column and its label is literal.
        /// </summary>
        public static string[] GRP208Lines = new string[]{
        "\r\nGRP208",
        "     Maintenance Workload per Location Summary",
        "     =========================================\r\n",
        "        Location          | CM hours | IPM hours| PMR hours|   Total  |CM/PM ",
        "  ------------------------|----------|----------|----------|----------|----- ",
        " {0,-25}|{1,9} |{2,9} |{3,9} |{4,9} |{5,5}",
        "                    Total |{0,9} |{1,9} |{2,9} |{3,9} "
        };
        /// <summary>
        /// Call-out rows take four values, and the Total line takes three because its label is
        /// literal.
        /// </summary>
        public static string[] GRP209Lines = new string[]{
        "\r\nGRP209",
        "     Level 1 Priority Call-out Statistics",
        "     ====================================\r\n",
        "         Location         | CM hours | Nr. Mobs | Nr. Mobs offshift ",
        " -------------------------|----------|----------|------------------ ",
        " {0,-25}|{1,9} |{2,7}   |{3,7}",
        "                    Total |{0,9} |{1,7}   |{2,7}"
        };
        /// <summary>
        /// Holds six warning counts, each a one-value template that right-justifies its count in
        /// five characters.
        /// </summary>
        public static string[] GRP210Lines = new string[]{
        "\r\nGRP210",
        "     Operations Warning Flags",
        "     ========================\r\n",
        " Nr. flights leaving for NNMFs without full compliment of reqd skills :{0,5}",
        " Nr. occasions PMRs are absorbing CM resources                        :{0,5}",
        " Nr. occasions PMRs extend beyond max. look ahead period              :{0,5}",
        " Nr. occasions jobs held-up due to unavailability of beds             :{0,5}",
        " Nr. occasions transport capacity from Shore was exceeded             :{0,5}",
        " Nr. occasions transport capacity from Host  was exceeded             :{0,5}"
        };
        /// <summary>
        /// Rows take five values: the replacement item left-justified in 25 characters, the spare
        /// used in 8, and three right-justified counts.
        /// </summary>
        public static string[] GRP211Lines = new string[]{
        "\r\nGRP211",
        "     LEVEL OF REPAIR DATA : (averages)     ",
        "     ===================================\r\n",
        "       Replacement         |   Spare | Nr. Unsched| Nr. Planned| Nr. Delayed",
        "       Item (MSI)          |   Used  |  Renewals  |  Renewals  | (No Stock) ",
        " --------------------------|---------|------------|------------|------------",
        "  {0,-25}| {1,-8}|{2,9}   |{3,9}   |   {4,6}"
        };
        /// <summary>
        /// Each location uses two row templates. The first takes the name and two left-justified
        /// 15-character labels joined by a comma. The second has a blank location column and takes
        /// five values: trips and seating for each base, then the yearly cost.
        /// </summary>
        public static string[] GRP212Lines = new string[]{
        "\r\nGRP212",
        "     Transportation Statistics Summary",
        "     =================================\r\n",
        "   Location         | Av. trips/yr, % Seating used  |  Cost",
        "                    | from OPS base    from Host    | per/yr.",
        "--------------------|-------------------------------|---------",
        "{0,-20}|{1,-15},{2,-15}|",
        "                    |{0,7},{1,6}   {2,7},{3,6}|{4,9}"
        };
        /// <summary>
        /// The host installation line takes a name and the maximum number of beds. Bed rows take a
        /// count and a percentage, and each of the two delay lines takes one value. The last entry
        /// is a plain message stating that no free beds were nominated.
        /// </summary>
        public static string[] GRP214Lines = new string[]{
        "\r\nGRP214",
        "     Utilisation Summary of Extra Beds/Location",
        "     ==============================================\r\n",
        "\r\n Host Installn.: {0,-29} Max. Extra Beds : {1,3}",
        " ---------------                               -----------------",
        "\r\n                    Nr. Beds Free |    %/Annum ",
        "                    --------------|---------------",
        "                    {0,8}      | {1,9}",
        "\r\n\r\n  Av. nr. occ./ annum CM/IPM jobs delayed due to bedding constraints : {0,4}",
        "  Av. nr. occ./ annum PMR    jobs delayed due to bedding constraints : {0,4}",
        "\r\n     No free beds were nominated in the model.\r\n     This feature is used for remote locations\r\n     where sleeping accommodation is limited and a\r\n     governing factor in scheduling work conducted\r\n     by external manpower resources."
        };
        /// <summary>
        /// Rows take three values: trade, responsibility and a percentage right-justified in 15
        /// characters.
        /// </summary>
        public static string[] GRP215Lines = new string[]{
        "\r\nGRP215",
        "     Trade Skill Congestion Summary",
        "     =================================\r\n",
        "            Trade        | Respons. |  Contrib. to Congestion %",
        "     --------------------|----------|--------------------------",
        "     {0,-20}|  {1,-8}|{2,15}"
        };
        /// <summary>
        /// The currency line takes a name. Rows take a description and a total, and the Total line
        /// takes one value.
        /// </summary>
        public static string[] GRP400Lines = new string[]{
        "\r\nGRP400",
        "     Maintenance Cost Estimates",
        "     ==========================\r\n",
        "     Currency : {0}",
        "\r\n     Maintenance Utility Costs / Life",
        "     ===============================\r\n",
        "           Description         |  Total Expenditure ",
        "     --------------------------|--------------------",
        "     {0,-26}|{1,11}",
        "                         Total |{0,11}"
        };
        /// <summary>
        /// Rows take three values. {0,-25} plus the literal space before the pipe gives the same 26
        /// characters as {0,-26} in the subsystem cost table, so the two tables line up.
        /// </summary>
        public static string[] GRP401Lines = new string[]{
        "\r\nGRP401",
        "     Equipment Maintenance Costs per Group",
        "     =====================================\r\n",
        "           Asset Group         |    Mean Annual Cost  | Nr. items not costed",
        "     --------------------------|----------------------|--------------------- ",
        "     {0,-25} |{1,15}       |{2,12}"
        };
        /// <summary>
        /// Rows take eight values: a 12-character code and seven right-justified cost columns, the
        /// first 9 characters wide and the rest 8.
        /// </summary>
        public static string[] GRP402Lines = new string[]{
        "\r\nGRP402",
        "     Equipment Maintenance Costs per Asset",
        "     =====================================\r\n",
        "                 Asset Code                |  Total  |Manhours| Spares |Consumab|Support |Transprt|MobDemob",
        "-------------------------------------------|---------|--------|--------|--------|--------|--------|--------",
        "{0,-12}|{1,9}|{2,8}|{3,8}|{4,8}|{5,8}|{6,8}|{7,8}"
        };
        /// <summary>
        /// Rows take eight values, the year plus seven costs. The Sum row takes seven because its
        /// label is literal.
        /// </summary>
        public static string[] GRP403Lines = new string[]{
        "\r\nGRP403",
        "     Annual Operating Cost Estimates",
        "     =================================\r\n",
        " Yrs| Manhours| Spares  |Consumabl| Support |Transport|Mob/Demob| Total",
        " ---|---------|---------|---------|---------|---------|---------|---------",
        " {0,3}|{1,9}|{2,9}|{3,9}|{4,9}|{5,9}|{6,9}|{7,9}",
        " ---|---------|---------|---------|---------|---------|---------|---------",
        " Sum|{0,9}|{1,9}|{2,9}|{3,9}|{4,9}|{5,9}|{6,9}"
        };
        /// <summary>
        /// Rows take three values: group, failure rate and MTTR, with the two numbers
        /// right-justified in 11 characters.
        /// </summary>
        public static string[] GRP121Lines = new string[]{
        "\r\nGRP121",
        "     SYNTHESISED STATISTICS for HIGH LEVEL REPRESENTATION",
        "     ====================================================\r\n",
        "           GROUP           |   Failure   |     MTTR",
        "          description      |  Rate (yrs) |    (hrs)",
        " --------------------------|-------------|------------- ",
        " {0,-26}|{1,11}  |{2,11}"
        };
        /// <summary>
        /// Rows take six values. The trigger column {2,-2}{3,4}% writes a two-character qualifier
        /// directly before a four-wide percentage, so "&lt;" and 80 give "&lt;   80%".
        /// </summary>
        public static string[] GRP165Lines = new string[]{
        "\r\nGRP165",
        "     BUFFER LEVEL MANAGEMENT SUMMARY",
        "     ===============================\r\n",
        "          Tank ref.            |  Action  |  Trigger | Nr. Occs | % Duratn",
        " ------------------------------|----------|----------|----------|----------",
        "     {0,-26}|{1,-10}| {2,-2}{3,4}%  |{4,8}  |{5,8}"
        };
        /// <summary>
        /// Holds only the tag entry, led by a line break.
        /// </summary>
        public static string[] GRP357Lines = new string[]{
        "\r\nGRP257",
        };
        /// <summary>
        /// Rows follow the buffer-management pattern with a 40-character subnet and an 18-character
        /// action. The trigger again joins {2,-2}{3,4} before a literal percent sign.
        /// </summary>
        public static string[] GRP360Lines = new string[]{
        "\r\nGRP360",
        "     RATE MANAGEMENT SUMMARY",
        "     =======================\r\n",
        "             SubNet ref.                 |      Action      |  Trigger | Nr. Occs | % Duratn",
        " ----------------------------------------|------------------|----------|----------|----------",
        "     {0,-40}|{1,-18}| {2,-2}{3,4}%  |{4,8}  |{5,8}"
        };
        /// <summary>
        /// Contributor rows split the description into two left-justified parts joined by a literal
        /// semicolon, {1,-11};{2,-14}. The parts total 11+1+14 = 26 characters, the same
        /// description width as the other shift-overrun tables, and the row takes four values.
        /// </summary>
        public static string[] GRP207Lines = new string[]{
        "\r\nGRP207",
        "     Shift Overrun Summary (averages/life-cycle)",
        "     =====================\r\n",
        "     Average number of extra mobilisations requiring next-day overrun :{0,5}",
        "\r\n     Main Contributors :- \r\n",
        "      Element ID |        Description        | Nr. of Occasions",
        "     ------------|---------------------------|-----------------",
        "     {0,8}    | {1,-11};{2,-14}|{3,9}"
        };
        /// <summary>
        /// Holds three single-value lines: days, hours, and a database name in {0}, which has no
        /// width because it ends the line.
        /// </summary>
        public static string[] GRP213Lines = new string[]{
        "\r\nGRP213",
        "     Travel Constraints Summary",
        "     ==========================\r\n",
        " Nr. days/annum daylight restrictions applied      :{0,5}",
        " Annual loss of shift hours associated with above  :{0,6}",
        " The weather database used for this analysis is    : {0}"
        };
        /// <summary>
        /// Rows take thirteen values, {0} to {12}, with the Utiln. column left blank. The last
        /// entry fills only that column with {0,6}, so the percentage goes on its own line under
        /// the row.
        /// </summary>
        public static string[] GRP216Lines = new string[]{
        "\r\nGRP216",
        "     Start-up Utilization Report",
        "     ===========================\r\n",
        "     Slate Ref. : Base Case at time = startup\r\n",
        "                 SubNet                  |SbN|Seq|                 Feedstock                    |  Amount |Units| Mix |Utiln.|             Distn. Stream                |Brn|              Distn. SubNet               |SbN|  Amount",
        "                  ID                     | ID|Nr.|                   Blend                  |Brn|         |     |Ratio|  (%) |                                          |   |                                          |   |",
        " ----------------------------------------|---|---|------------------------------------------|---|---------|-----|-----|------|------------------------------------------|---|------------------------------------------|---|---------",
        " {0,-40}|{1,3}|{2,3}| {3,-41}|{4,3}|{5,9}|{6,-5}|{7,5}|      | {8,-41}|{9,3}| {10,-41}|{11,3}|{12,8}",
        "                                         |   |   |                                          |   |         |     |     |{0,6}|                                          |   |                                          |   |",
        };
        /// <summary>
        /// The heading takes two unit labels. Rows take six values: the SubNet left-justified in 19
        /// characters and five right-justified figures.
        /// </summary>
        public static string[] GRP217Lines = new string[]{
        "\r\nGRP217",
        "     Parallel Compensation Operations Summary",
        "     ========================================\r\n",
        "         SubNet      | Seq. |  Nr. Occs | Av. Volume | Duration | Max. Rate",
        "           ID        |  Nr. | {0,-9} |  {1,-9} |    %     | % Max Cap",
        " --------------------|------|-----------|------------|----------|----------",
        " {0,-19} |{1,5} |{2,8}   | {3,10} |{4,8}  |{5,7}"
        };
        /// <summary>
        /// Rows take six values. The stream name {2,-41} and branch {3,3} are joined by a literal
        /// comma, matching the comma in the underline.
        /// </summary>
        public static string[] GRP218Lines = new string[]{
        "\r\nGRP218",
        "     Feed Stream Report",
        "     ===================\r\n",
        "                 SubNet                  | SbN |                  Feed Stream                 | Max Capacity  |  Units",
        "                  ID                     |  ID |                                           Brn|               |",
        " ----------------------------------------|-----|------------------------------------------,---|---------------|--------",
        " {0,-40}|{1,4} | {2,-41},{3,3}|{4,12}   |{5}"
        };
        /// <summary>
        /// Sales rows take eight values. A second template of three values prints subtotals under
        /// the capacity and percentage columns, the swell line takes a value and a unit, and the
        /// last entry repeats the underline.
        /// </summary>
        public static string[] GRP219Lines = new string[]{
        "\r\nGRP219",
        "     Sales Stream Report",
        "     ===================\r\n",
        "                 SubNet                  | SbN |                 Sales Stream                 |Max Capacity|Sales Capac.|Units|  %",
        "                  ID                     |  ID |                                           Brn|            |            |/day |",
        " ----------------------------------------|-----|------------------------------------------,---|------------|------------|-----|-----",
        " {0,-40}|{1,4} | {2,-41},{3,3}|{4,11} |{5,11} |{6,-5}|{7,5}",
        "                                                      |{0,11} |{1,11} |     |{2,5}",
        "          Volume swell between Feedstock and Sales streams :{0,11} {1}",
        " ----------------------------------------|-----|------------------------------------------,---|------------|------------|-----|-----"
        };
        /// <summary>
        /// The heading's {0,-6} takes a volume unit. Rows take seven values, with the stream
        /// reference and branch joined by a comma.
        /// </summary>
        public static string[] GRP220Lines = new string[]{
        "\r\nGRP220",
        "     Catch-Up Operations Summary",
        "     ===========================\r\n",
        "        Stream           |        | Boost |  Nr. Occs | Av. Volume | Duration",
        "         Ref.            |  Mode  | Rate %|   / yr    |{0,-6}/yr   |    %",
        " --------------------,---|--------|-------|-----------|------------|----------",
        " {0,-20},{1,3}| {2,-7}|{3,6} |{4,8}   | {5,10} |{6,8}"
        };
        /// <summary>
        /// Rows take five values, with capacity joined to its unit by a comma as {1,9},{2,-6};
        /// continuation rows take two values for further feed and distribution entries. The last
        /// two entries pair a subnet with an amount. " {0,-15},{1,7} " is 1+15+1+7+1 = 25
        /// characters, matching the feed column {3,-25}, and the form without the trailing space is
        /// 24, matching {4,-24}.
        /// </summary>
        public static string[] GRP221Lines = new string[]{
        "\r\nGRP221",
        "     Utility Supply Report",
        "     ======================\r\n",
        "       SubNet        |  Max Capacity  |      Feed Streams       |    Distribution List",
        "        ID           |     / Day      |    SubNet        Amt    |     SubNet        Amt",
        " --------------------|----------------|-------------------------|-------------------------",
        " {0,-20}|{1,9},{2,-6}|{3,-25}|{4,-24}",
        "                     |                |{0,-25}|{1,-24}",
        " {0,-15},{1,7} ",
        " {0,-15},{1,7}"
        };
        /// <summary>
        /// Rows take ten values; the subnet name and its number share the first column as
        /// {0,-40},{1,3}.
        /// </summary>
        public static string[] GRP222Lines = new string[]{
        "\r\nGRP222",
        "     Plant Performance Summary",
        "     ==========================\r\n",
        "                 SubNet                       |Prod.|Max Capacity |Norm Capacity|Min Capacity | Units | Avail. |Normal  |Actual",
        "                  ID                     , Nr | Seq.|   / Day     |    / Day    |   / Day     | Units |   %    |Utilizn.|Utilizn.",
        " ---------------------------------------------|-----|-------------|-------------|-------------|-------|--------|--------|--------",
        " {0,-40},{1,3} |{2,4} |{3,10}   |{4,10}   |{5,10}   | {6,-6}|{7,7} |{8,7} |{9,7}"
        };
        /// <summary>
        /// The subnet line takes one reference and the stream line three. " {0,-40}|{1,3} |{2,4} |"
        /// starts a subnet row, and the continuation line with blank columns pads the first three
        /// columns for later rows. The last template takes six values: stream, branch, the two
        /// factors, delta and disposal operations.
        /// </summary>
        public static string[] GRP223Lines = new string[]{
        "\r\nGRP223",
        "     Abnormal Incident Report",
        "     ========================\r\n",
        "      SubNet Ref. : {0}",
        "     Stream Ref.  : {0,-20},{1,3}  Failure Impact :{2,7} %\r\n",
        "                SubNet                   |SbN.|Prod.|                                        |   | Norm | Abn  | Delta|      Disposal",
        "                  ID                     | Nr.| Seq.|                 Stream                 |Brn| SFac | SFac |      |     Operations",
        " ----------------------------------------|----|-----|----------------------------------------|---|------|------|------|---------------------",
        " {0,-40}|{1,3} |{2,4} |",
        "                                         |    |     |",
        "{0,-40}|{1,3}|{2,5} |{3,5} |{4,5} |{5}"
        };
        /// <summary>
        /// Rows take twelve values, {0} to {11}, ending with the time to fill or empty in {11,10}.
        /// </summary>
        public static string[] GRP224Lines = new string[]{
        "\r\nGRP224",
        "     Start-Up Tank Activity Report",
        "     =============================\r\n",
        "           Tank Ref.           |Nr.|Sbn|   Type   | Capacity |Units| Initial  |  Inflow  | Outflow  | Drawdown | Norm. | Time to Fill",
        "             ID                |   | ID|          |          |     |  Level   |    /dy   |   /dy    |    /dy   |%Utiln.| or empty (dys)",
        " ------------------------------|---|---|----------|----------|-----|----------|----------|----------|----------|-------|---------------",
        " {0,-30}|{1,3}|{2,3}|{3,-10}|{4,9} |{5,-5}|{6,9} |{7,9} |{8,9} |{9,9} |{10,7}|{11,10}"
        };
        /// <summary>
        /// Rows take seven values: subnet, two IDs, design capacity, unit, normal capacity and
        /// ullage.
        /// </summary>
        public static string[] GRP225Lines = new string[]{
        "\r\nGRP225",
        "     Ullage Report",
        "     ==============\r\n",
        "                 SubNet                  |Sbn|Seq|  Design  | Units |  Normal  |   Ullage",
        "                  ID                     | ID|Nr.| Capacity |  /dy  | Capacity |    /dy",
        " ----------------------------------------|---|---|----------|-------|----------|----------",
        " {0,-40}|{1,3}|{2,3}|{3,9} | {4,-6}|{5,9} |{6,9}"
        };
        /// <summary>
        /// The heading takes the unit as {0}. Rows take eight values, with the unit {7} last and
        /// unaligned.
        /// </summary>
        public static string[] GRP226Lines = new string[]{
        "\r\nGRP226",
        "     Unallocated Stream Report",
        "     =========================\r\n",
        "     An UNALLOCATED Stream is an internal feed only partially used",
        "     The unallocated rate needs to be disposed - route to sales or a tank?\r\n",
        "                 SubNet                  |Sbn|Seq|                  Stream                  | Brn | Utilisn. |Unallocated| Units",
        "                  ID                     | ID|Nr.|                                          | Nr. |   (%)    |   Rate    |  {0}",
        " ----------------------------------------|---|---|------------------------------------------|-----|----------|-----------|-------",
        " {0,-40}|{1,3}|{2,3}| {3,-41}|{4,4} |{5,8}  |{6,10} | {7}"
        };
        /// <summary>
        /// The "{0}" line after the explanatory text takes the list of complexes. Rows take five
        /// values, with the unit {4} last and unaligned.
        /// </summary>
        public static string[] GRP227Lines = new string[]{
        "\r\nGRP227",
        "     Blend Criticality Report",
        "     ========================\r\n",
        "     This table reports upon the turndown of the following complexes, given",
        "     a complete shutdown of the remaining complexes one at a time (disposal",
        "     operations are taken into account) :-",
        "               {0}",
        "\r\n          SubNet     |Sbn|Seq| Turndown Rate | Units",
        "      ID  shutdown   | ID|Nr.|  on Target(s) |  /dy",
        " --------------------|---|---|---------------|-------",
        " {0,-20}|{1,3}|{2,3}|{3,12}   | {4}",
        };
        /// <summary>
        /// Rows take seven values, with the subnet and the feed branch each left-justified in 41
        /// characters.
        /// </summary>
        public static string[] GRP228Lines = new string[]{
        "\r\nGRP228",
        "     Equal Priority Mix Report",
        "     =========================\r\n",
        "                 SubNet                   |Sbn|               Feed Branch                | Brn | Pri.|  Amount  | Blend",
        "                  ID                      | ID|                                          | Nr. |     |    /dy   | Ratio %",
        " -----------------------------------------|---|------------------------------------------|-----|-----|----------|---------",
        " {0,-41}|{1,3}| {2,-41}|{3,4} |{4,4} |{5,9} |{6,7}",
        };
        /// <summary>
        /// Holds two layouts: delivered (actual, demand and slippage) and dispatched tonnes. Each
        /// row takes six values; {0,-4} after three spaces writes the simulation number, and {2,4}
        /// holds a four-character yymm value with no padding.
        /// </summary>
        public static string[] GRP229Lines = new string[]{
        "\r\nGRP229",
        "CUSTOMER DELIVERY DATA",
        "======================\r\n",
        "|---------|-------------------|------|---------------------------------|",
        "|         |                   |      |Delivered                        |",
        "|  Sim.   |                   |      |---------------------------------|",
        "|  No.    |Customer           |Date  |Actual   |Demand     |Slippage   |",
        "|---------|-------------------|------|---------|-----------|-----------|",
        "|   {0,-4}  | {1,-16}  | {2,4} |{3,7}  |{4,7}    |{5,7}    |",
        "|---------|----------------|------|-------------------|",
        "|  Sim.   |                | Date |Dispatched (Tonnes)|",
        "|  No.    |Customer        |(yymm)|  Actual |  Demand |",
        "|---------|----------------|------|---------|---------|",
        "|   {0,-4}  |{1,-16}| {2,4} |{3,7}  |{4,7}    |{5,7}  |",
        };
        /// <summary>
        /// Rows take seven values: simulation number, shuttle and customer names in 16 characters
        /// each, departure times in 6, round trip and volume.
        /// </summary>
        public static string[] GRP230Lines = new string[]{
        "\r\nGRP230",
        "SALES SHIPMENT DATA",
        "================================\r\n",
        "|---------|----------------|----------------|--------|--------|-----------|-----------|",
        "|   Sim   |                |                |Departure Times  |Round Trip | Volume    |",
        "|   No.   |Shuttle         |Customer        |Actual  |Planned | (ddd)     | (tonnes)  |",
        "|---------|----------------|----------------|--------|--------|-----------|-----------|",
        "|   {0,-4}  |{1,-16}|{2,-16}| {3,6} | {4,6} | {5,6}    |  {6,6}   |",
        };
        /// <summary>
        /// Rows take eight values: date, reference, block, product, unit and three right-justified
        /// figures. The entries are identical, one for one, to those of GRP266Lines.
        /// </summary>
        public static string[] GPR266Lines = new string[]{
        "\r\nGRP166",
        "     Parallel Block Process Transients",
        "     =================================\r\n",
        "   Date   |Ref|      Block Ref        | Product | Units  |  Max Demand|   Unit Nr | Equiv. Primary Rate %",
        " ---------|---|-----------------------|---------|--------|------------|-----------|----------------------",
        " {0,-8} |{1,3}|  {2,-21}| {3,-8}| {4,-7}|{5,11} |{6,6}     |{7,9}"
        };
        /// <summary>
        /// The shuttle line takes a name, the heading's {0,-7} takes the cumulative unit, and the
        /// monthly rows take nine values.
        /// </summary>
        public static string[] GRP231Lines = new string[]{
        "\r\nGRP231",
        "       SHIP ACTIVITY SUMMARY",
        "     =====================\r\n",
        " Shuttle : {0}\r\n",
        "|----------|----------|------------|--------|---------------|---------|-------|--------------|--------------|",
        "|  Month   |Nr. Loads |Cum. {0,-7}|Loading |Round Tripping |Queueing |Idling | Connection   | Berthing     |",
        "|          |          |            |  days  |      days     |   days  |  days | Times ( days)| Delays(days) |",
        "|----------|----------|------------|--------|---------------|---------|-------|--------------|--------------|",
        "| {0,7}  |{1,6}    |  {2,8}  |{3,6}  |{4,10}     |{5,7}  |{6,5}  |{7,5}         |{8,5}         |",
        };

        /// <summary>
        /// Row templates from here on use C printf specifiers. %-30.30s left-justifies its string
        /// and cuts it to exactly 30 characters, and %4.4s right-justifies and cuts to 4; for
        /// example "12345" in %4.4s prints "1234". Unlike composite items, an over-long value is
        /// truncated instead of shifting later columns. Rows take seven string arguments, and
        /// String.Format would leave these specifiers as plain text.
        /// </summary>
        public static string[] GRP233Lines = new string[]{
        "\r\nGRP233",
        "     BATCH OPERATIONS SUMMARY",
        "     ========================\r\n",
        "         Tank ref.             | Nr. |   Nr.  | Av. Volume |Total Volume|Delayed|Delayed",
        "                               |     | Cycles |            |            | Fills |Empties",
        " ------------------------------|-----|--------|------------|------------|-------|-------",
        " %-30.30s|%4.4s |%7.7s |%11.11s |%11.11s |%6.6s |%6.6s",
        };
        /// <summary>
        /// The heading takes the feed-cost and revenue units through %-12.12s and %s. Rows take
        /// seven strings, the continuation line takes two totals, and each annual line takes a
        /// value in %12.12s plus its unit in an unbounded %s.
        /// </summary>
        public static string[] GRP234Lines = new string[]{
        "\r\nGRP234",
        "     Multi-Product Revenue Summary",
        "     =============================\r\n",
        "                                          |           |Volume Produced|            | Units |  Feed Cost   |   Revenue",
        "                 Product                  |Stream Ref.|     mean      |  Std. Dev. |       |  %-12.12s|   %s",
        "  ----------------------------------------|-----------|---------------|------------|-------|--------------|--------------",
        "  %-40.40s|%8.8s   |%13.13s  |%10.10s  | %-6.6s|%13.13s |%13.13s",
        "                                                                                            %13.13s |%13.13s",
        "                    Annual Feed Cost      : %12.12s %s",
        "                    Annual Sales revenue  : %12.12s %s",
        "                    Annual Net Revenue    : %12.12s %s",
        "                    Total Net Revenue     : %12.12s %s"
        };
        /// <summary>
        /// Rows take six strings; %-21.21s keeps the subnet and stream names to exactly 21
        /// characters each.
        /// </summary>
        public static string[] GRP235Lines = new string[]{
        "\r\nGRP235",
        "     Distribution Material Balance Checks",
        "     ====================================\r\n",
        "         SubNet        | SbN |      Stream Ref      |  Vol Produced   | Sum Distributed |    Delta",
        "  ---------------------|-----|----------------------|-----------------|-----------------|--------------",
        "  %-21.21s|%4.4s | %-21.21s|%14.14s   |%14.14s   |%14.14s",
        };
        /// <summary>
        /// Each total line takes one value, cut to 15 characters. On the delta line, %% writes a
        /// single percent sign after the value and the ratio, so "0.5" in %9.9s gives "      0.5
        /// %".
        /// </summary>
        public static string[] GRP236Lines = new string[]{
        "\r\nGRP236",
        "     Global Material Balance Checks",
        "     ==============================\r\n",
        "       Total Imports       :%15.15s",
        "       Total Exports       :%15.15s",
        "       Buffer Vol Changes  :%15.15s",
        "       Unallocated Streams :%15.15s",
        "       Disposal Volumes    :%15.15s",
        "       Utility Feeds       :%15.15s",
        "     ----------------------------------",
        "       Delta               :%15.15s %9.9s %%"
        };
        /// <summary>
        /// Rows take eleven strings. "%4s,%-41.41s" writes the ID padded to four characters but not
        /// cut, since it has no precision, then a comma, then the description cut to 41.
        /// </summary>
        public static string[] GRP237Lines = new string[]{
        "\r\nGRP237",
        "     DEMAND PROFILE STATISTICS",
        "     =========================\r\n",
        "                     SubNetwork                | Total Sales |Actual Volume| Total Lost  | Units | Nr Lost |  Freq.  |Nr Recov.| Min Dur.| Av. Dur.| Max Dur.",
        "   ID                Description               |   Demand    |   Produced  |   Volume    |       |  Contr. |  Losses | Contr.  |   dys   |   dys   |    dys",
        " ----------------------------------------------|-------------|-------------|-------------|-------|---------|---------|---------|---------|---------|---------",
        " %4s,%-41.41s|%12.12s |%12.12s |%12.12s | %-6.6s|%8.8s |%8.8s |%8.8s |%8.8s |%8.8s |%8.8s",
        };
        /// <summary>
        /// Rows take twenty-four strings: the reference, SbN and group size, ten
        /// days-and-percentage pairs written as %5.5s,%5.5s, and the check-use figure in %7.7s.
        /// </summary>
        public static string[] GRP238Lines = new string[]{
        "\r\nGRP238",
        "     BULK TRANSPORT OPERATIONS STATISTICS",
        "     ====================================\r\n",
        "                       |SbN|Nr. in|Travl 2 Sup| Berthing  |  Loading  | Disembark.|Travl 2 Cus| Unloading |Que 2 Load |Que 2UnLoad|Xfer Suspnd|   Idle    | Check Use",
        "  Bulk Transport ref   |ref| Group|  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |  dys , %  |     %",
        "-----------------------|---|------|-----------|-----------|-----------|-----------|-----------|-----------|-----------|-----------|-----------|-----------|-----------",
        "  %-20.20s |%3.3s|%4.4s  |%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%5.5s,%5.5s|%7.7s",
        };
        /// <summary>
        /// Rows take twelve strings: customer or supplier, SbN, product, branch and mode, followed
        /// by seven counts, volume and unit fields.
        /// </summary>
        public static string[] GRP239Lines = new string[]{
        "\r\nGRP239",
        "     BULK TRANSPORT LOAD STATISTICS",
        "     ==============================\r\n",
        " Customer/Supplier ref|SbN|      Product Ref     |Brn| Mode | Total  Loads | Nr. Part Loads|  Acc. Volume | Units |Nr. On Time | Nr. Delayed| Av. Delay (dys)",
        " ---------------------|---|----------------------|---|------|--------------|---------------|--------------|-------|------------|------------|----------------",
        "  %-20.20s|%3.3s|%-22.22s|%3.3s|%6.6s| %8.8s   | %8.8s   | %12.12s | %6.6s| %8.8s   | %8.8s   | %8.8s",
        };
        /// <summary>
        /// Each transport row takes ten strings. The Group Stats row takes seven, because its label
        /// is literal and the Nr. In Group and Units columns are left blank.
        /// </summary>
        public static string[] GRP240Lines = new string[]{
        "\r\nGRP240",
        "     BULK TRANSPORT UTILIZATION STATISTICS",
        "     =====================================\r\n",
        "             Bulk Transport ref           | SbN |Nr. In Group| Nr.Loads | Total Carried| Units |  % Utiln.  | % Queueing |   % Idle   |% Out of Service",
        " -----------------------------------------|-----|------------|----------|--------------|-------|------------|------------|------------|----------------",
        " %-41.41s|%4.4s |%8.8s    |%8.8s  |%13.13s | %-6.6s|%8.8s    |%8.8s    |%8.8s    |%8.8s",
        " Group Stats                              |%4.4s |            |%8.8s  |%-13.13s |       |%8.8s    |%8.8s    |%8.8s    |%8.8s",
        };
        /// <summary>
        /// Rows take four strings: reference, SbN, number in use and percentage of time.
        /// </summary>
        public static string[] GRP241Lines = new string[]{
        "\r\nGRP241",
        "     BULK TRANSPORT SIMULTANEOUS USAGE",
        "     =================================\r\n",
        "   Bulk Transport ref | SbN |Nr. In Use| % Time In Use",
        " ---------------------|-----|----------|---------------",
        " %-21.21s|%4.4s |%7.7s   |%10.10s",
        };
        /// <summary>
        /// Rows take eleven strings: berth, SbN, parent dock, four percentages, throughput, unit
        /// and two downtime figures.
        /// </summary>
        public static string[] GRP242Lines = new string[]{
        "\r\nGRP242",
        "     BERTH UTILIZATION STATISTICS",
        "     ============================\r\n",
        "                  BERTH  ref              | SbN |           Parent Dock          | % Time Open| % Max Load | % Occupied | %  Loading |    ThruPut   | Units | % Downtime (Ops Delays) | % Downtime (Load Xfer)",
        " -----------------------------------------|-----|--------------------------------|------------|------------|------------|------------|--------------|-------|-------------------------|-----------------------",
        " %-41.41s|%4.4s | %-31.31s|%9.9s   |%9.9s   |%9.9s   |%9.9s   |%13.13s | %-6.6s|%10.10s               |%11.11s",
        };
        /// <summary>
        /// The seventh field is %-41.41s, which pads or truncates its argument to 41
        /// characters.
        /// </summary>
        public static string[] GRP246Lines = new string[]{
        "\r\nGRP246",
        "     Blending Iteration Loop Report",
        "     ==============================\r\n",
        "                Tank Subnet               |Sbn|               Feed Subnet                |Sbn|               Distn Subnet               |Sbn|            Feed Stream to Tank           |            Feed Strm to Distn",
        "                                          | ID|                                          | ID|                                          | ID|                                          |",
        " -----------------------------------------|---|------------------------------------------|---|------------------------------------------|---|------------------------------------------|-------------------------------------------",
        " %-41.41s|%3.3s| %-41.41s|%3.3s| %-41.41s|%3.3s| %-41.41s| %s"
        };
        /// <summary>
        /// Rows take eleven strings. The IDs use %-3.3s, which is left-justified, unlike %3.3s
        /// elsewhere, and each of the four volume columns is cut to 14 characters.
        /// </summary>
        public static string[] GRP250Lines = new string[]{
        "\r\nGRP250",
        "     Distribution Material Balance Table",
        "     ===================================\r\n",
        "                   Source                  |    |                Stream (branch)           | Strm|                Destination               |    |Prodn. | Vol Produced  |  Annual Vol.  |   Daily Vol.  |  Daily Normal",
        "                   SubNetwork              | ID |                     Name                 | Nr. |                 SubNetwork               | ID | Units |   (Average)   |  (Average)    |  (Average)    |   Production",
        "  -----------------------------------------|----|------------------------------------------|-----|------------------------------------------|----|-------|---------------|---------------|---------------|--------------",
        "  %-41.41s|%-3.3s | %-41.41s|%5.5s| %-41.41s|%-3.3s | %-6.6s|%14.14s |%14.14s |%14.14s |%14.14s",
        };
        /// <summary>
        /// Rows take ten strings: subnet, ID, sequence, a two-character field and six figures, each
        /// cut to 10 characters.
        /// </summary>
        public static string[] GRP251Lines = new string[]{
        "\r\nGRP251",
        "     SubNetwork Outage Summary",
        "     =========================\r\n",
        "                    Subnet                |      | Prod.|   |Availability|   Total    |  Av. Nr.   |  Av. Dur.  |  Max Dur.  | Min. Dur.",
        "                      ID                  |  ID  | Seq. |   |of Max Cap %| Shutdown % |  Outages   |Outages (hr)|Outages (hr)|Outages (hr)",
        " -----------------------------------------|------|------|---|------------|------------|------------|------------|------------|------------",
        " %-41.41s|%5.5s |%5.5s | %-2.2s|%10.10s  |%10.10s  |%10.10s  |%10.10s  |%10.10s  |%10.10s",
        };
        /// <summary>
        /// The profile is built from fragments. "  Time  ", "  (yrs) ", " -------" and " %6.6s "
        /// form the time column, and each "|..." entry is one subnet cell holding average and
        /// utilisation. "| %7.7s  | %7.7s  " is 1+1+7+2+1+1+7+2 = 22 characters per subnet.
        /// </summary>
        public static string[] GRP252Lines = new string[]{
        "\r\nGRP252",
        "     Plant Performance Profile",
        "     ==========================\r\n",
        "  Time  ",
        "|      %5.5s          ",
        "  (yrs) ",
        "|    Av.      Utiln.  ",
        " -------",
        "|----------|----------",
        " %6.6s ",
        "| %7.7s  | %7.7s  "
        };
        /// <summary>
        /// Rows take nine strings. The last, the product destination %s, has no width or precision,
        /// so it can be any length.
        /// </summary>
        public static string[] GRP254Lines = new string[]{
        "\r\nGRP254",
        "     Subnetworks Connectivity Summary",
        "     ================================\r\n",
        "                 SubNet                  |Sbn|Seq|         Feed  Stream           |         Feed  Source           |Feed|             Product            | Product |          Product",
        "                  ID                     | ID|Nr.|              Ref.              |              Ref.              |Pri.|               Ref.             |Yield (%)|         Destination",
        " ----------------------------------------|---|---|--------------------------------|--------------------------------|----|--------------------------------|---------|-----------------------------------",
        " %-40.40s|%3.3s|%3.3s| %-31.31s| %-31.31s|%4.4s| %-31.31s|%8.8s | %s"
        };
        /// <summary>
        /// The heading's %s takes the duration unit, and rows take nine strings.
        /// </summary>
        public static string[] GRP255Lines = new string[]{
        "\r\nGRP255",
        "     SubNetwork Constrained Sales Summary",
        "     ====================================\r\n",
        "                    Subnet                |      |         |       |         | Cumulative |  Actual    |   Nr.   |  Av. Duration",
        "                      ID                  |  ID  | Max.Vol | Units | Period  | Max Sales  | Sales Vol. |Shut-Ins | Shut-Ins (%s)",
        " -----------------------------------------|------|---------|-------|---------|------------|------------|---------|----------------",
        " %-41.41s|%5.5s |%8.8s | %-6.6s| %-8.8s|%11.11s |%11.11s |%8.8s |%11.11s",
        };
        /// <summary>
        /// Demand profiles are built from fragments. " Nr. Sim. |  Time (yrs) " and "%4.4s
        /// |%11.11s  " form the left columns. "|%4.4s, %-20.20s" heads each subnet column with its
        /// ID and name in 1+4+2+20 = 27 characters, and "|      %12.12s        " holds the demand
        /// value.
        /// </summary>
        public static string[] GRP257Lines = new string[]{
        "\r\nGRP257",
        "     Variable Rate SubNetwork Demand Profiles",
        "     ========================================\r\n",
        " Nr. Sim. |  Time (yrs) ",
        "|%4.4s, %-20.20s",
        "----------|-------------",
        "|--------------------------",
        "%4.4s      |%11.11s  ",
        "|      %12.12s        "
        };
        /// <summary>
        /// A composite row of eight values, as in the transient table above: the date {0,-8} is
        /// left-justified and the equivalent rate {7,9} is right-justified.
        /// </summary>
        public static string[] GRP266Lines = new string[]{
        "\r\nGRP166",
        "     Parallel Block Process Transients",
        "     =================================\r\n",
        "   Date   |Ref|      Block Ref        | Product | Units  |  Max Demand|   Unit Nr | Equiv. Primary Rate %",
        " ---------|---|-----------------------|---------|--------|------------|-----------|----------------------",
        " {0,-8} |{1,3}|  {2,-21}| {3,-8}| {4,-7}|{5,11} |{6,6}     |{7,9}"
        };
    }
}
