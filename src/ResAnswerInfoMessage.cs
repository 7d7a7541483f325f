/*
 * Carries sixteen values in a fixed order: one string, eleven ints, a second string, then three
 * ints. Serialize and Deserialize list the fields in exactly that sequence, and nothing in the
 * stream marks which value is which. Adding, removing or moving a field therefore has to be done
 * at the same position in both methods, or every later value is read into the wrong field.
 */
using System.IO;

/// <summary>
/// The quiz state: times, round, question, the counts of each choice, the answer and the scores.
/// Id 808140.
/// </summary>
public class ResAnswerInfoMessage : Message
{
    /// <summary>
    /// First value in the stream and read with ReadString, so Deserialize must begin with a string
    /// read, not an int.
    /// </summary>
    private string _openTime;

    private int _state;

    private int _score;

    private int _currentNum;

    private int _questionId;

    private int _totalNum;

    private int _round;

    private int _choseState;

    /// <summary>
    /// The four Select fields travel one after another in A, B, C, D order. Reordering them on one
    /// side only would shift each count to a different choice.
    /// </summary>
    private int _selectA;

    private int _selectB;

    private int _selectC;

    private int _selectD;

    /// <summary>
    /// The only string after the first one. It sits between SelectD and BeyondNum in the stream, so
    /// reads before and after it stay int reads.
    /// </summary>
    private string _correct;

    private int _beyondNum;

    private int _roundLeftTime;

    private int _openLeftTime;

    public ResAnswerInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        // Write order: the string, then State through SelectD as eleven ints, then Correct as a
        // string, then BeyondNum, RoundLeftTime and OpenLeftTime.
        SerializeUtils.WriteString(stream, _openTime);
        SerializeUtils.WriteInt(stream, _state);
        SerializeUtils.WriteInt(stream, _score);
        SerializeUtils.WriteInt(stream, _currentNum);
        SerializeUtils.WriteInt(stream, _questionId);
        SerializeUtils.WriteInt(stream, _totalNum);
        SerializeUtils.WriteInt(stream, _round);
        SerializeUtils.WriteInt(stream, _choseState);
        SerializeUtils.WriteInt(stream, _selectA);
        SerializeUtils.WriteInt(stream, _selectB);
        SerializeUtils.WriteInt(stream, _selectC);
        SerializeUtils.WriteInt(stream, _selectD);
        SerializeUtils.WriteString(stream, _correct);
        SerializeUtils.WriteInt(stream, _beyondNum);
        SerializeUtils.WriteInt(stream, _roundLeftTime);
        SerializeUtils.WriteInt(stream, _openLeftTime);
    }

    public override void Deserialize(Stream stream)
    {
        // Reads in the same order Serialize writes. Each field is assigned directly, so a message
        // reused for several reads keeps only the latest values.
        _openTime = SerializeUtils.ReadString(stream);
        _state = SerializeUtils.ReadInt(stream);
        _score = SerializeUtils.ReadInt(stream);
        _currentNum = SerializeUtils.ReadInt(stream);
        _questionId = SerializeUtils.ReadInt(stream);
        _totalNum = SerializeUtils.ReadInt(stream);
        _round = SerializeUtils.ReadInt(stream);
        _choseState = SerializeUtils.ReadInt(stream);
        _selectA = SerializeUtils.ReadInt(stream);
        _selectB = SerializeUtils.ReadInt(stream);
        _selectC = SerializeUtils.ReadInt(stream);
        _selectD = SerializeUtils.ReadInt(stream);
        // A string read here; reading an int instead would misplace every later field.
        _correct = SerializeUtils.ReadString(stream);
        _beyondNum = SerializeUtils.ReadInt(stream);
        _roundLeftTime = SerializeUtils.ReadInt(stream);
        _openLeftTime = SerializeUtils.ReadInt(stream);
    }

    public string OpenTime
    {
        get { return _openTime; }
        set { _openTime = value; }
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    public int CurrentNum
    {
        get { return _currentNum; }
        set { _currentNum = value; }
    }

    public int QuestionId
    {
        get { return _questionId; }
        set { _questionId = value; }
    }

    public int TotalNum
    {
        get { return _totalNum; }
        set { _totalNum = value; }
    }

    public int Round
    {
        get { return _round; }
        set { _round = value; }
    }

    public int ChoseState
    {
        get { return _choseState; }
        set { _choseState = value; }
    }

    public int SelectA
    {
        get { return _selectA; }
        set { _selectA = value; }
    }

    public int SelectB
    {
        get { return _selectB; }
        set { _selectB = value; }
    }

    public int SelectC
    {
        get { return _selectC; }
        set { _selectC = value; }
    }

    public int SelectD
    {
        get { return _selectD; }
        set { _selectD = value; }
    }

    public string Correct
    {
        get { return _correct; }
        set { _correct = value; }
    }

    public int BeyondNum
    {
        get { return _beyondNum; }
        set { _beyondNum = value; }
    }

    public int RoundLeftTime
    {
        get { return _roundLeftTime; }
        set { _roundLeftTime = value; }
    }

    public int OpenLeftTime
    {
        get { return _openLeftTime; }
        set { _openLeftTime = value; }
    }

    public override int GetId()
    {
        return 808140;
    }
}
