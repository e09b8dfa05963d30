/*
 * Event stage reward response; each field entry holds a single reward_id integer.
 */
using System.Collections.Generic;

public class APIEventStageRewardRes : APIResponse
{
    public class Field
    {
        public int reward_id;
    }
    public List<Field> field;
}
