/*
 * Links a code and a name to a user ID, with a creation time and a sync time, as plain read-write
 * properties over private fields.
 */
using System;

namespace Entity
{
    public class Timestamp
    {
        private string code;
        private string name;
        private long userID;
        private DateTime createTime;
        private DateTime syncTime;

        public string Code { get => code; set => code = value; }
        public string Name { get => name; set => name = value; }
        public long UserID { get => userID; set => userID = value; }
        public DateTime CreateTime { get => createTime; set => createTime = value; }
        public DateTime SyncTime { get => syncTime; set => syncTime = value; }
    }
}
