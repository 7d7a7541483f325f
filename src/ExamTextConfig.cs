/*
 * Holds one exam question row. It has an ID key and integer values for the question and four
 * answers, A to D, each behind a plain get/set property. ExamTextConfigs indexes these rows by ID.
 */
using System;
using UnityEngine;

[Serializable]
public class ExamTextConfig
{
    [SerializeField]
    private int _iD; //问题ID

    [SerializeField]
    private int _question; //问题文本

    [SerializeField]
    private int _answer_A; //问题答案A

    [SerializeField]
    private int _answer_B; //问题答案B

    [SerializeField]
    private int _answer_C; //问题答案C

    [SerializeField]
    private int _answer_D; //问题答案D

    public int ID
    {
        get { return _iD; }
        set { _iD = value; }
    }

    public int Question
    {
        get { return _question; }
        set { _question = value; }
    }

    public int Answer_A
    {
        get { return _answer_A; }
        set { _answer_A = value; }
    }

    public int Answer_B
    {
        get { return _answer_B; }
        set { _answer_B = value; }
    }

    public int Answer_C
    {
        get { return _answer_C; }
        set { _answer_C = value; }
    }

    public int Answer_D
    {
        get { return _answer_D; }
        set { _answer_D = value; }
    }
}
