/*
 * Sends DingTalk work-notice reminders for today's daily-visit and return-visit plans that are due
 * in the next half hour. It loads people, plans and plan-type ids from the database, filters in
 * memory, then sends one message per plan to the creator's person number. A plan is flagged as
 * pushed only after DingTalk returns success, so repeated runs do not re-send it.
 */
using DingTalk.Api;
using DingTalk.Api.Request;
using DingTalk.Api.Response;
using ZENDARIX.Dingtalk.Core;
using ZENDARIX.Dingtalk.Core.AccessToken;
using ZENDARIX.Project.Data;
using ZENDARIX.Project.Dtos;
using ZENDARIX.Project.Dtos.世达;
using ZENDARIX.Project.Utils.Log;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PushVisitInfo
{
    class Program
    {
        static void Main(string[] args)
        {
            //拜访计划、回访计划推送提醒
            try
            {
                SqlSugarContext sqlSugarContext = new SqlSugarContext();
                using (var db = sqlSugarContext.DbContext)//获取数据库上下文
                {

                    //人员数据
                    List<OR_Person> personList = db.Queryable<OR_Person>().ToList();
                    DateTime dateNow = DateTime.Now;
                    // Only plans whose Time is more than 1 and less than 30 minutes ahead are
                    // pushed. At 09:00, a plan at "09:20" (20 minutes) is sent, while "09:00:30"
                    // (30 seconds) and "09:45" (45 minutes) are not.
                    TimeSpan pushTime = TimeSpan.Parse("00:30:00");
                    TimeSpan pushTimeZero = TimeSpan.Parse("00:01:00");
                    //所有拜访计划、回访计划
                    List<WP_VisitPlanRecord> planList = db.Queryable<WP_VisitPlanRecord>().Where(w => w.Date != null && w.Date != "" && w.Time != null && w.Time != "" && !w.SpecialMemo.Contains("【已放弃】") && !w.SpecialMemo.Contains("【已推迟】")).ToList();

                    //拜访计划类型
                    List<decimal> planTypeId = db.Queryable<BA_SysEnType>().Where(w => (w.Name == "日拜访" || w.Name == "回访") && w.Describe == "下周计划类型").Select(s=>s.Id).ToList();

                    //当天的拜访计划
                    List<WP_VisitPlanRecord> list = planList.Where(w => SqlFunc.DateIsSame(Convert.ToDateTime(w.Date), dateNow) && planTypeId.Contains(w.IdPlanType)&&!w.IsPushInfo&& (Convert.ToDateTime(w.Time) - dateNow)> pushTimeZero && (Convert.ToDateTime(w.Time) - dateNow) < pushTime).ToList();
                    Console.WriteLine("要推消息的数据：" + JsonConvert.SerializeObject(list));
                    //需要推送消息的拜访计划
                    foreach (var item in list)
                    {
                        // Declared outside the try so the catch log can include whatever message
                        // was built before a failure.
                        string message = "";
                        try
                        {
                            // First throws if the creator has no person record. The inner catch
                            // logs it and the loop moves on to the next plan.
                            string psnNum= personList.First(w=>w.Id == item.IdCreater).PsnNum;
                            string customerName = db.Queryable<CUS_Customer>().First(f => f.Id == item.IdCustomer)?.CompanyName ?? "";
                            string name = "";
                            string ContactsName = db.Queryable<CUS_Contacts>().First(f => f.Id == item.IdVisitor)?.Name ?? "";

                            // The contact suffix is added only when a contact name was found, so
                            // the sentence still reads correctly without a visitor.
                            if(ContactsName != "")
                            {
                                name = "的" + ContactsName;
                            }
                            string title = "日拜访提醒";
                            message = "您计划将在今天" + item.Time + "拜访" + customerName + name + "，点击查看详情进行签到。";
                            LogHelper.WriteLog("拜访计划id：" + item.Id.ToString() + "推送消息：" + message, "OP");
                            string url = "http://203.0.113.10:8081/Mobile/#/list?id=" + item.Id.ToString();
                            var result = DingTalks.SendInformation(AllCore.agentId, psnNum, title, message, "查看详情", url, AccessToken.GetAccessToken());
                            LogHelper.WriteLog(JsonConvert.SerializeObject(result), "推消息返回");
                            Console.WriteLine(JsonConvert.SerializeObject(result));
                            Console.WriteLine(result.Errcode);
                            // Only a zero error code marks the plan as pushed. Any other result
                            // leaves it unflagged, so a later run inside the window retries it.
                            if (result.Errcode == 0)
                            {
                                //更新拜访计划推送状态
                                var data = db.Queryable<WP_VisitPlanRecord>().First(f => f.Id == item.Id);
                                data.IsPushInfo = true;
                                // Updates the freshly queried row rather than the in-memory item,
                                // setting its pushed flag.
                                db.Updateable(data).ExecuteCommand();
                                Console.WriteLine("推送成功");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog(item.IdCreater.ToString() + "：日拜访提醒失败：" + message + "：" + ex.Message, "OP");
                        }
                    }
                    LogHelper.WriteLog("推送完成", "OP");
                    Console.WriteLine("完成");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, "发送消息");
                Console.WriteLine(ex.Message);
                // A failure outside the per-plan loop, such as a database error, ends the process
                // with exit code 1.
                Environment.Exit(1);
            }
            // Reached only when the outer try completes, giving exit code 0.
            Environment.Exit(0);
        }
    }
}
