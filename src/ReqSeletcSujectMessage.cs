/*
 * Message carrying an integer TitleID and a SelectNum string, written and read in that order
 * through SerializeUtils.
 */
using UnityEngine;
using System;

public class ReqSeletcSujectMessage : Message
{
    private Int32 _titleID;

    private String _selectNum;

    public ReqSeletcSujectMessage() { }

    /// <summary>
    /// The integer goes first and the string second; Deserialize reads them back in that order, so
    /// both methods must change together.
    /// </summary>
    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _titleID);
        SerializeUtils.WriteString(stream, _selectNum);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _titleID = SerializeUtils.ReadInt(stream);
        _selectNum = SerializeUtils.ReadString(stream);
    }

    public Int32 TitleID
    {
        get { return _titleID; }
        set { _titleID = value; }
    }
    public String SelectNum
    {
        get { return _selectNum; }
        set { _selectNum = value; }
    }

    public override int GetId()
    {
        return 808102;
    }
}
