#!/usr/bin/env bash
set -e
cd "$(dirname "$0")/.."
export TZ=Etc/GMT$(printf %+d $((10#$(date -u +%H) - 12)))  # near noon, so now + 40 min is today
pg_isready -q || { rm -f /run/postgresql/.s*; service postgresql start; }  # a killed server leaves a lock
psql() { su postgres -c "psql -qtA $1"; }
psql <<< 'DROP DATABASE IF EXISTS crm; DROP ROLE IF EXISTS crm;'
psql < schema.sql
at() { date -d "$1 min" +%H:%M; }
day=$(date +%F) t10=$(at 10) t20=$(at 20)
psql crm <<SQL
INSERT INTO "OR_Person" VALUES (1, 'user1'), (2, '');
INSERT INTO "BA_SysEnType" VALUES (1, '日拜访', '下周计划类型'), (2, '回访', '下周计划类型'), (3, '周拜访', '下周计划类型');
INSERT INTO "CUS_Customer" VALUES (1, '甲公司');
INSERT INTO "CUS_Contacts" VALUES (1, '张三');
-- 1: no such creator; 3: no customer nor contact; 4: empty PsnNum, so the send fails
INSERT INTO "WP_VisitPlanRecord" VALUES (1, '$day', '$t10', 1, 9, 1, 1), (2, '$day', '$t10', 1, 1, 1, 1),
    (3, '$day', '$t20', 2, 1, 9, 9), (4, '$day', '$t10', 1, 2, 1, 1), (5, '$day', '$(at 40)', 1, 1, 1, 1),
    (6, '$day', '$t10', 3, 1, 1, 1), (7, '$(date -d tomorrow +%F)', '$t10', 1, 1, 1, 1);
INSERT INTO "WP_VisitPlanRecord" VALUES (8, '$day', '$t10', 1, 1, 1, 1, '【已放弃】', false), (9, '$day', '$t10', 1, 1, 1, 1, '', true);
SQL
out=$(mktemp)
python3 stubs/dingtalk_server.py 8765 pushvisitinfo secret $out & trap "kill $!" EXIT
dotnet run --project src

pass=0 fail=0
check() { [ "$2" = "$3" ] && pass=$((pass + 1)) || { fail=$((fail + 1)); echo "FAIL $1: $2"; }; }
check marked "$(psql crm <<< 'SELECT "Id" FROM "WP_VisitPlanRecord" WHERE "IsPushInfo" ORDER BY 1' | xargs)" '2 3 9'
card='{"agent_id": 1, "userid_list": "user1", "msg": {"msgtype": "action_card", "action_card": {"title": "日拜访提醒", "markdown": "您计划将在今天%s拜访%s，点击查看详情进行签到。", "single_title": "查看详情", "single_url": "http://203.0.113.10:8081/Mobile/#/list?id=%s"}}}\n'
check notices "$(cat $out)" "$(printf "$card" $t10 甲公司的张三 2 $t20 '' 3)"
echo "$pass passed, $fail failed"
[ $fail = 0 ]
