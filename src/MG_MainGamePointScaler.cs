/*
 * Draws a team's round points as tallies of five. Each tally is an instance of tallyPrefab under
 * this object, with one image switched on per point, laid out by anchors in a 0..1 box. Rows run
 * left to right from x 0.05, with width 0.21 and gap 0.02 divided by scaleValue. When a row would
 * cross 1, AddTally first shrinks the tallies and later splits the box into more rows, and
 * SubtractPoint shrinks them back. The methods assume points arrive in order, one at a time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MG_MainGamePointScaler
/// </summary>
public class MG_MainGamePointScaler : MonoBehaviour {

    /// <summary>
    /// Number of tallies in the current row, as left by ResizeTallies.
    /// </summary>
    private int tallyRowCount;
    /// <summary>
    /// Divisor for tally width and gap, raised as tallies overflow.
    /// </summary>
    public float scaleValue;
    /// <summary>
    /// 1-based row the next tally goes into.
    /// </summary>
    private int rowIndex;
    /// <summary>
    /// Highest point drawn, where AddAllPoints resumes.
    /// </summary>
    private int lastAddedPoint;

    public GameObject tallyPrefab;

    void Start() {
        tallyRowCount = 0;
        scaleValue = 1.0f;
        rowIndex = 1;
        lastAddedPoint = 0;
    }

    // called by clicking on point button
    public void AddPoint(int teamRoundPoints) {

        // add tally when round points are first point of new tally (every 5th point)
        if (teamRoundPoints % 5 == 1) {
            AddTally();
        }

        // Points 1 to 4 of a tally light children 1 to 4, and the fifth lights children 0 and 5,
        // so the prefab needs at least six child images.
        this.transform.GetChild(transform.childCount - 1).GetChild(teamRoundPoints % 5).GetComponent<Image>().enabled = true;

        if (teamRoundPoints % 5 == 0) {
            this.transform.GetChild(transform.childCount - 1).GetChild(5).GetComponent<Image>().enabled = true;
        }

        lastAddedPoint = teamRoundPoints;
    }

    // called by settinfPointsFromHistories (in GuesstoTeams) for editing round points
    public void ResizeByMaxPoints(int maxPoints) {
        float start = 0.05f;
        float width = 0.21f;
        float offset = 0.02f;

        // Fractional tally count; for example, 20 points give 4.
        float round = maxPoints / 5.0f;

        float prescale = 1;
        // Finds the smallest whole prescale that fits: for 20 points, 1 gives 0.05 + 4*0.23 + 0.21
        // = 1.18 and 2 gives 0.615, so 2. The unscaled width and gap are passed on, so prescale
        // only sets row height.
        while (start + round * (width / prescale + offset / prescale) + width / prescale  > 1) {
            prescale += 1;
        }
        
        ResizeTallies(start, width, offset, prescale);
    }

    // called by settinfPointsFromHistories (in GuesstoTeams) for editing round points
    public void AddAllPoints(int teamRoundPoints) {
        // Adds each missing point after lastAddedPoint: going from 3 to 7 adds 4, 5, 6 and 7, and
        // 6 starts a new tally. A target at or below lastAddedPoint adds nothing.
        for (int i = lastAddedPoint + 1; i < teamRoundPoints + 1; i++) {
            AddPoint(i);
        }
    }
    
    // called by clicking
    public void SubtractPoint(int teamRoundPoints) {
        // teamRoundPoints is the point being removed, and removing a tally's first point (1, 6,
        // 11...) deletes the whole tally.
        if (teamRoundPoints % 5 == 1) {
            // Destroy takes effect after this frame, so childCount below still counts this tally.
            Destroy(this.transform.GetChild(this.transform.childCount - 1).gameObject);
            if (tallyRowCount > 0) {
                tallyRowCount -= 1;
            }
        } else {
            this.transform.GetChild(this.transform.childCount - 1).GetChild(teamRoundPoints % 5).GetComponent<Image>().enabled = false;
            if (teamRoundPoints % 5 == 0) {
                this.transform.GetChild(this.transform.childCount - 1).GetChild(5).GetComponent<Image>().enabled = false;
            }
        }
        
        // when editing for removing scale when value < 1
        if (tallyRowCount == 0 && transform.childCount > 1) {
            if (rowIndex > 1) {
                rowIndex -= 1;
            }
            ResizeTallies(0.05f, 0.21f / scaleValue, 0.02f / scaleValue, scaleValue - 1);
        }
        // if point was removed in scale of n scale down.
        else if (scaleValue > 1 && (0.05f + transform.childCount * (0.21f / (scaleValue - 1) + 0.02f / (scaleValue - 1))) - 0.02f / (scaleValue - 1) <= Mathf.Max(scaleValue - 1, 1) - 0.05f * (scaleValue - 1)) {
            // Reached when the tallies fit one size up: for scaleValue 2 the test reads 0.03 +
            // childCount*0.23 <= 0.95, so three tallies pass and five do not.
            scaleValue -= 1;
            ResizeTallies(0.05f, 0.21f / scaleValue, 0.02f / scaleValue, scaleValue);
        }
    }

    // called by AddPoint
    public void AddTally() {

        //start asset
        float start = 0.05f;
        float width = 0.21f;
        float offset = 0.02f;
        float lowerBorder = 0f;
        float higherBorder = 1f;

        // if height of all tallies is bigger than container
        if (start + tallyRowCount * (width / scaleValue + offset / scaleValue) + width / scaleValue > 1) {
            // All rows are in use, so scaleValue grows and the existing tallies are relaid
            // narrower. With scaleValue 1 a row holds four tallies, since a fifth would end at
            // 0.05 + 4*0.23 + 0.21 = 1.18. So point 21 raises scaleValue to 2, and the four are
            // relaid at width 0.105 in one row.
            if (rowIndex == scaleValue) {
                scaleValue += 1;
                width = width / scaleValue;
                offset = offset / scaleValue;
                // resize all existing
                ResizeTallies(start, width, offset, scaleValue - 1);
            } else if (rowIndex < scaleValue) { // resize tally
                // A row is free, so the box is split into scaleValue rows and the new tally starts
                // at the left edge of the next row.
                rowIndex += 1;
                width = width / scaleValue;
                offset = offset / scaleValue;
                ResizeTallies(start, width, offset, scaleValue);
                tallyRowCount = 0;
            }
        } else {
            width = width / scaleValue;
            offset = offset / scaleValue;
        }

        // Before every row is in use, the tally spans 1 / (scaleValue - 1) of the height; after
        // that, rows are 1 / scaleValue high, with row 1 at the top.
        if (rowIndex < scaleValue) {
            lowerBorder = 1 - (1 / Mathf.Max(scaleValue - 1, 1)) * (rowIndex);
            higherBorder = lowerBorder + (1 / Mathf.Max(scaleValue - 1, 1));
        } else {
            lowerBorder = 1 - (1 / Mathf.Max(scaleValue, 1)) * (rowIndex);
            higherBorder = lowerBorder + (1 / Mathf.Max(scaleValue, 1));
        }        

        GameObject pointTally = Instantiate<GameObject>(tallyPrefab);
        pointTally.name = "Tally " + transform.childCount;

        pointTally.transform.SetParent(this.gameObject.transform);

        // disable them all
        for (int i = 0; i < pointTally.transform.childCount; i++) {
            // Images start off, and AddPoint lights them one per point.
            pointTally.transform.GetChild(i).GetComponent<Image>().enabled = false;
        }
        // make it anchored rect
        var rTransform = pointTally.GetComponent<RectTransform>();
        rTransform.anchorMin = new Vector2(start + tallyRowCount * (width + offset), lowerBorder);
        rTransform.anchorMax = new Vector2(rTransform.anchorMin.x + width, higherBorder);
        // Zero offsets make the rect match its anchors exactly; scale is reset because SetParent
        // keeps the world transform by default.
        rTransform.offsetMin = new Vector2(0, 0);
        rTransform.offsetMax = new Vector2(0, 0);
        rTransform.localScale = new Vector3(1, 1, 1);
        rTransform.anchoredPosition3D = new Vector3(0, 0, 0);

        tallyRowCount += 1;
    }

    public void ResizeTallies(float start, float width, float offset, float prescale) {
        float lowerBorder, higherBorder;
        int prescaleOffsetInternal = 1;
        // tallyRowCount ends as the count in the last row, which is where AddTally places the next
        // tally.
        tallyRowCount = 0;

        for (int tallyIndex = 0; tallyIndex < transform.childCount; tallyIndex++) {
            var rTransform = transform.GetChild(tallyIndex).GetComponent<RectTransform>();
            // Wraps to the next row when a tally would pass the right edge at 1.
            if (start + tallyRowCount * (width + offset) + width > 1) {
                prescaleOffsetInternal += 1;
                tallyRowCount = 0;
            }

            // Row r spans 1 - r/prescale to 1 - (r-1)/prescale; with prescale 2, row 1 is 0.5..1
            // and row 2 is 0..0.5.
            lowerBorder = 1 - (1 / prescale) * (Mathf.Max(prescaleOffsetInternal, 1));
            higherBorder = lowerBorder + (1 / prescale);

            rTransform.anchorMin = new Vector2(start + tallyRowCount * (width + offset), lowerBorder);
            rTransform.anchorMax = new Vector2(rTransform.anchorMin.x + width, higherBorder);

            tallyRowCount += 1;
        }
    }

    public void ResetPoints() {
        for (int i = 0; i < transform.childCount; i++) {
            Destroy(transform.GetChild(i).gameObject);
        }

        // Puts the fields back to their Start values so a new round draws from scratch.
        tallyRowCount = 0;
        scaleValue = 1.0f;
        rowIndex = 1;
        lastAddedPoint = 0;
    }
}
