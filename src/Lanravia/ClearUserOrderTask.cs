/*
 * Closes orders still in 待支付 status whose PayTime is not later than now, as a job whose Execute
 * returns a success flag and a summary message. Nothing is queried when the shop's AutoClose
 * setting is zero or negative, which switches the job off. Each order is closed one at a time
 * through UserOrderManager.SystemClosed with the reason "超时关闭", and the success and failure counts
 * decide the result.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using System;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 过期订单未支付处理任务
    /// </summary>
    public class ClearUserOrderTask : IMySubmitJob
    {
        /// <summary>
        /// 执行任务
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<bool, string> Execute(string json = null)
        {
            KeyValuePair<bool, string> result = new KeyValuePair<bool, string>(false, "初始化操作");
            DateTime now = TimeHelper.Now;
            // A non-positive AutoClose leaves models null, so the run reports true with "无可执行内容"
            // instead of failing.
            var models = ShopConfigManager.GetConfigByCache().AutoClose <= 0 ? null : UserOrderManager.GetAllList(0, li => li.Status == UserOrderStatus.待支付 && li.PayTime <= now, li => li.ID, false);
            if (models != null && models.Count > 0)
            {
                long successcount = 0;
                long failcount = 0;
                foreach (var model in models)
                {
                    //系统自动关闭
                    if (UserOrderManager.SystemClosed(model.ID, "超时关闭").success)
                    {
                        successcount++;
                    }
                    else
                    {
                        failcount++;
                    }
                }
                // The run reports true if any order closed, including partial runs; it reports
                // false only when every order failed.
                if (successcount > 0)
                {
                    if (failcount > 0)
                    {
                        result = new KeyValuePair<bool, string>(true, "成功处理了" + successcount + "条超时未付款订单," + failcount + "条处理失败");
                    }
                    else
                        result = new KeyValuePair<bool, string>(true, "成功处理了" + successcount + "条超时未付款订单");
                }
                else
                    result = new KeyValuePair<bool, string>(false, failcount + "条超时未付款订单处理失败");
            }
            else
            {
                result = new KeyValuePair<bool, string>(true, "无可执行内容");
            }
            return result;
        }
    }
}
