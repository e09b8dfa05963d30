/*
 * Raid time check response: a field list whose entries each carry one join_remain_time integer.
 */
using System.Collections.Generic;

public class APICheckRaidTimeRes : APIResponse
{
    public class Field
    {
        public int join_remain_time;
    }
    public List<Field> field;
}
