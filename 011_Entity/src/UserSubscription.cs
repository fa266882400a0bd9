/*
 * Extends Subscription with one settable long UserID and declares nothing else.
 */
namespace Entity
{
    public class UserSubscription : Subscription
    {
        #region 属性

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        #endregion

    }
}
