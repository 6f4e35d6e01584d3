using UnityEngine;

public static class CubeNotation {
/* NOTES ON CUBE NOTATION:
 * A leading number gives the slice count; a number after '-' gives the slice width.
 * "w" after a face letter marks a wide turn; without a slice count it turns two layers.
 * If "2" is given like (R2), the move is a double turn; turning twice as far in the same direction.
 * If an apostrophe is given, the move is a counterclockwise turn.
 * A leading '!' reverses the direction of the turn.
 * "WAIT", optionally followed by a number, is a pause of that duration (1 if none is given).
 * For cube-turn move symbols ('rotations'); 
 * X - turn whole cube right; Y - turn whole cube up; Z - turn whole cube clockwise.
 * */
 
    public static string Construct(string s, bool doubleTurn, bool ccwTurn, int sliceCount, int sliceWidth, bool outerBlockTurn = false) {
        // Builds the text that Deconstruct reads back. Parts go in this order: wide marker, count
        // prefix, apostrophe, "2", then "-width". For example ("R", true, true, 3, 0, true) gives
        // "3Rw'2".
        if(outerBlockTurn) {
            s = s + "w";
        }
        if(sliceCount > 1) {
            // A two-layer wide turn is written bare, as "Rw", because Deconstruct treats a wide
            // turn with no count as two layers. Any other count is prefixed, so 3 with "R" gives
            // "3R".
            if((s != "Lw" && s != "Rw" && s != "Uw" && s != "Dw" && s != "Fw" && s != "Bw") || sliceCount != 2) {
                s = sliceCount.ToString() + s;
            }
            if(s == "L" || s == "R" || s == "U" || s == "D" || s == "F" || s == "B") {
                s = s + "w";
            }
        }
        if(ccwTurn) {
            s = s + "'";
        }
        if(doubleTurn) {
            s = s + "2";
        }
        // A width of 0 or less writes no suffix, so Deconstruct falls back to its own default
        // width.
        if(sliceWidth > 0) {
            s = s + "-" + sliceWidth.ToString();
        }
        return s;
    }
    
    /// <summary>
    /// Parses one move into instruction, overwriting its fields. Index 0 is read before any length
    /// check, so an empty string throws, and instruction must not be null.
    /// </summary>
    public static void Deconstruct(string fullTurnInstruction, int cubeSize, ref TurnInstruction instruction) {
        // Every field is reset first because each branch below sets only some of them. A
        // single-layer face turn, for one, leaves sliceEndIndex at -1.
        instruction.turnAxis = CubeAxis.Null;
        instruction.turnType = "";
        instruction.turnAngle = 1;
        instruction.sliceStartIndex = -1;
        instruction.sliceEndIndex = -1;
        instruction.isWait = false;
        instruction.waitTime = 0;
        instruction.silent = false;
        bool reversed = false;
        if(fullTurnInstruction[0] == '!') { //Checks if the turn starts off with a reversal symbol; called an EXCLAMATION, or BANG!
            // The reversal is applied after the apostrophes, so "!R'" ends with the same angle as
            // "R".
            reversed = true;
            fullTurnInstruction = fullTurnInstruction.Substring(1);   //Removes the reversal symbol.
        }
        //Define trackers for the different aspects of a turn.
        instruction.sliceCountString = "";
        instruction.turnAngleString = "";
        instruction.sliceWidthString = "";
        // The checks below are separate ifs, not else-ifs, so the character that ends one state is
        // handled again by the next. In "3R'2-1", '3' is the count, 'R' the type, "'2" the angle
        // and "1" the width.
        NotationParseState parseState = NotationParseState.CountingSlices;
        for(int i = 0; i < fullTurnInstruction.Length; i++) {
            char c = fullTurnInstruction[i];
            if(parseState == NotationParseState.CountingSlices) {
                if(CharIsNumber(c)) {
                    instruction.sliceCountString += c.ToString();
                } else {
                    parseState = NotationParseState.CheckingTurnType;
                }
            }
            if(parseState == NotationParseState.CheckingTurnType) {
                // Digits other than 2 stay in turnType, so "R3" reads as type "R3" and matches no
                // move.
                if(c == '\'' || c == '2' || c == '-') {
                    if(c != '-') {
                        parseState = NotationParseState.FindingTurnAngle;
                    } else {
                        parseState = NotationParseState.FindingSliceWidth;
                    }
                } else {
                    instruction.turnType += c.ToString();
                }
            }
            if(parseState == NotationParseState.FindingTurnAngle) {
                if(c != '-') {
                    instruction.turnAngleString += c.ToString();
                } else {
                    parseState = NotationParseState.FindingSliceWidth;
                }
            }
            // Non-digits after '-' are skipped, not rejected.
            if(parseState == NotationParseState.FindingSliceWidth) {
                if(CharIsNumber(c)) {
                    instruction.sliceWidthString += c.ToString();
                }
            }
        }
        int sliceCount = 1;
        // An empty count string fails to parse and means one layer.
        if(!int.TryParse(instruction.sliceCountString, out sliceCount)) {
            sliceCount = 1;
        }
        if(sliceCount == 1 && instruction.sliceCountString != "1") { //A wide turn like Rw without an explicit slice count turns two layers.
            // An explicit "1Rw" keeps its count of one.
            if(instruction.turnType == "Lw" || instruction.turnType == "Rw" || instruction.turnType == "Uw" || instruction.turnType == "Dw" || instruction.turnType == "Fw" || instruction.turnType == "Bw") {
                sliceCount = 2;
            }
        }
        
        // Only M, E and S read the width. By default it leaves sliceCount layers on one side and
        // one on the other: on a 5-cube with no count it is 5 - 1 - 1 = 3, covering layers 1 to 3.
        int sliceWidth = cubeSize - sliceCount - 1;
        if(!int.TryParse(instruction.sliceWidthString, out sliceWidth)) {
            sliceWidth = cubeSize - sliceCount - 1;
        }
        
        // Any '2' doubles the turn and each apostrophe flips the sign, so "R'2" gives -2 and "R''"
        // gives +1.
        if(instruction.turnAngleString.Contains("2")) { //if it's double turn
            instruction.turnAngle = 2;
        }
        for(int tas = 0; tas < instruction.turnAngleString.Length; tas++) {
            if(instruction.turnAngleString[tas] == '\'') { //Counter-clockwise from vantage point, OR to the right from vantage point.
                instruction.turnAngle *= (-1);
            }
        }
        
        if(reversed) { //If it's reversed...
            instruction.turnAngle *= (-1);
        }
        
        //Meanings of these are explained above.
        if(instruction.turnType == "R") {
            instruction.turnAxis = CubeAxis.X;
            // Layers count from 0 on the L, D, F side to cubeSize - 1 on the R, U, B side. A plain
            // face turns only the one layer sliceCount deep from its face, so "2R" on a 4-cube
            // turns layer 2.
            instruction.sliceStartIndex = cubeSize - sliceCount;
        } if(instruction.turnType == "L") {
            // L, D and F negate the angle so that an unmarked turn of opposite faces runs the
            // opposite way about their shared axis.
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = sliceCount - 1;
        } if(instruction.turnType == "U") {
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = cubeSize - sliceCount;
        } if(instruction.turnType == "D") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = sliceCount - 1;
        } if(instruction.turnType == "F") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = sliceCount - 1;
        } if(instruction.turnType == "B") {
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = cubeSize - sliceCount;
        } 
        
        // Wide turns take sliceCount layers from the face inward: "3Rw" on a 5-cube covers 2 to 4,
        // and "3Lw" covers 0 to 2.
        if(instruction.turnType == "Rw") {
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = cubeSize - sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "Uw") {
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = cubeSize - sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "Bw") {
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = cubeSize - sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "Lw") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = sliceCount - 1;
        } if(instruction.turnType == "Dw") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = sliceCount - 1;
        } if(instruction.turnType == "Fw") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = sliceCount - 1;
        } 
        
        // Lowercase turns everything except sliceCount layers on the opposite side: "r" on a
        // 3-cube covers 1 to 2, and "2r" on a 5-cube covers 2 to 4.
        if(instruction.turnType == "r") {
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "u") {
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "b") {
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = sliceCount;
            instruction.sliceEndIndex = cubeSize - 1;
        } if(instruction.turnType == "l") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - sliceCount - 1;
        } if(instruction.turnType == "d") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - sliceCount - 1;
        } if(instruction.turnType == "f") {
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - sliceCount - 1;
        }
        
        if(instruction.turnType == "X") { //Whole cube right
            instruction.turnAxis = CubeAxis.X;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - 1;
            // Only these whole-cube rotations set silent.
            instruction.silent = true;
        } if(instruction.turnType == "Y") { //Whole cube up
            instruction.turnAxis = CubeAxis.Y;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - 1;
            instruction.silent = true;
        } if(instruction.turnType == "Z") { //Whole cube clockwise
            instruction.turnAngle *= (-1);
            instruction.turnAxis = CubeAxis.Z;
            instruction.sliceStartIndex = 0;
            instruction.sliceEndIndex = cubeSize - 1;
            instruction.silent = true;
        }
        
        // Below size 3 slice moves are ignored and turnAxis stays Null. They start sliceCount
        // layers in, so "M" on a 3-cube is layer 1 and "2M-1" on a 5-cube is layer 2.
        if(cubeSize > 2) {
            if(instruction.turnType == "M") { //Middle between L and R. Goes same direciton as L
                instruction.turnAngle *= (-1);
                instruction.turnAxis = CubeAxis.X;
                instruction.sliceStartIndex = sliceCount;
                instruction.sliceEndIndex = sliceCount + sliceWidth - 1;
            } if(instruction.turnType == "E") { //Middle between U and D. Goes same direction as D
                instruction.turnAngle *= (-1);
                instruction.turnAxis = CubeAxis.Y;
                instruction.sliceStartIndex = sliceCount;
                instruction.sliceEndIndex = sliceCount + sliceWidth - 1;
            } if(instruction.turnType == "S") { //Middle between F and B. Goes same direction as F
                instruction.turnAngle *= (-1);
                instruction.turnAxis = CubeAxis.Z;
                instruction.sliceStartIndex = sliceCount;
                instruction.sliceEndIndex = sliceCount + sliceWidth - 1;
            }
        }
        //Wait-timers
        if(fullTurnInstruction.Length >= 4) {
            if(fullTurnInstruction.Substring(0, 4) == "WAIT") {
                float dur = 1;
                if(fullTurnInstruction.Length > 4) {
                    // A failed parse sets dur to 0, which the next check turns into 1, as it does
                    // any value at or below zero: "WAITx" and "WAIT-3" both wait 1.
                    float.TryParse(fullTurnInstruction.Substring(4), out dur);
                }
                if(dur <= 0) {
                    dur = 1;
                }
                instruction.isWait = true;
                instruction.waitTime = dur;
            }
        }
        return;
    }
    
    /// <summary>
    /// Only ASCII 0-9 count, whereas char.IsDigit would also accept other Unicode digits.
    /// </summary>
    static bool CharIsNumber(char c) {
        if(c == '1' || c == '2' || c == '3' || c == '4' || c == '5' || c == '6' || c == '7' || c == '8' || c == '9' || c == '0') {
            return true;
        }
        return false;
    }
}
public enum NotationParseState { CountingSlices, CheckingTurnType, FindingTurnAngle, FindingSliceWidth }
