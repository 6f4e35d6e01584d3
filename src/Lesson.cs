/*
 * Describes one lesson page as an asset created from the Cubes/Lesson menu: its text, linked
 * pages, cube size, algorithms and a mask for each face.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Lesson", menuName = "Cubes/Lesson", order = 1)]
public class Lesson : ScriptableObject {
    public string lessonName="Lesson Title";
    public string lessonIcon="";
    public string nextPage="";
    public string prevPage="";
    public bool showInLearnListing=true;
    /// <summary>
    /// There is a separate bool array for each of the six faces.
    /// </summary>
    public bool[] faceMask_up, faceMask_down, faceMask_left, faceMask_right, faceMask_front, faceMask_back;

    public string lessonText="Lesson text goes here.";
    public LearnPageDisplay displayType;
    public string learnAlgorithm="";
    public string startupAlgorithm="";
    public int cubeSize=3; 




}
/// <summary>
/// Standard is currently the only display type.
/// </summary>
public enum LearnPageDisplay { Standard }
