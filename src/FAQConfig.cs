/*
 * Holds one FAQ entry: its FAQID key, a type used for grouping by FAQConfigs, and integer question
 * and answer values.
 */
using System;
using UnityEngine;

[Serializable]
public class FAQConfig
{
    [SerializeField]
    private int _fAQID; //条目ID

    [SerializeField]
    private int _fAQType; //类型

    [SerializeField]
    private int _fAQQuestion; //问题

    [SerializeField]
    private int _fAQAnswer; //解决方案

    public int FAQID
    {
        get { return _fAQID; }
        set { _fAQID = value; }
    }

    public int FAQType
    {
        get { return _fAQType; }
        set { _fAQType = value; }
    }

    public int FAQQuestion
    {
        get { return _fAQQuestion; }
        set { _fAQQuestion = value; }
    }

    public int FAQAnswer
    {
        get { return _fAQAnswer; }
        set { _fAQAnswer = value; }
    }
}
