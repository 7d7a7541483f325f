/*
 * Campaign entry that reads a JSON list of condition/value pairs from SystenParam and answers
 * lookups by condition.
 */
using System.Collections.Generic;
using LitJson;

public class SystemCampVoExtend : CampVoExtend
{
    private List<SystemCampParamExtend> _rewardParam;

    public SystemCampVoExtend(CampInfoExtend data) : base(data)
    {
        // The SystenParam JSON is parsed once; an empty one leaves the list empty.
        _rewardParam = JsonMapper.ToObject<List<SystemCampParamExtend>>(data.SystenParam) ?? new List<SystemCampParamExtend>();
    }

    public override int GetSystemParam(int condition)
    {
        if (_rewardParam.Count == 0)
        {
            return -1;
        }

        // A condition of -1 asks for the first entry's value, whatever its condition.
        if (condition == -1)
        {
            return _rewardParam[0].value;
        }

        // A linear scan returns the first match, so a duplicate condition resolves to the earlier
        // entry. No match gives -1.
        for (int i = 0; i < _rewardParam.Count; i++)
        {
            SystemCampParamExtend vo = _rewardParam[i];
            if(vo.condition == condition)
            {
                return vo.value;
            }
        }

        return -1;
    }
}
