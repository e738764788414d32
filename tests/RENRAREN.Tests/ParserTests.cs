/*
 * Unit tests of the static Parser methods on literal inputs, with no exchange involved. They cover
 * route lists (stored in CommonMgr rather than returned), '&' and ',' separated lists, alarm
 * texts, paged record rows and the operation log. The cases fix how empty items, whitespace, null
 * and malformed rows are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    public class ParserTests
    {
        [Fact]
        public void ParseRoutesReplacesTheRoutesCommonMgrHolds()
        {
            // Routes are '&'-separated "type,prefix" pairs. The empty item between the doubled '&'
            // adds no route.
            Parser.ParseRoutes("local,9&&long,0");

            var routes = CommonMgr.GetInstance().GetRoutes();
            Assert.Equal(new[] { "local:9", "long:0" }, routes.Select(r => r.RouteType + ":" + r.RoutePrefix));
        }

        [Fact]
        public void ListsSplitOnTheirSeparatorAndSkipEmptyItems()
        {
            Parser.ParseGroups("", out var none);
            // A lone space between separators counts as empty and is skipped, but the trailing
            // space on a kept item stays.
            Parser.ParseGroups("A& &B ", out var groups);
            Parser.ParseExtsWithAnd(null, out var noExts);
            Parser.ParseExtsWithAnd("801&&802", out var andExts);
            // Comma lists behave differently: a lone space is kept as an item, and only truly
            // empty items are dropped.
            Parser.ParseExtsWithComma("801,,802, ", out var commaExts);

            Assert.Empty(none);
            Assert.Empty(noExts);
            Assert.Equal(new[] { "A", "B " }, groups);
            Assert.Equal(new[] { "801", "802" }, andExts);
            Assert.Equal(new[] { "801", "802", " " }, commaExts);
        }

        [Fact]
        public void AlarmsAreNumberedByPositionAndTheirStartTimesJoined()
        {
            // The second alarm is numbered 3 because the empty item between "&&" still takes
            // position 2.
            Parser.ParseAlarms("07:00*x*5*2*t*3&&08:30*y*10*1*t*2", out var alarms);
            // Only the text before each '*' is kept, and the times are joined with '、'.
            Parser.ParseAlarmTimeWithComma("07:00*a&&08:30*b", out var times);
            // A text made only of a separator gives an empty string, not null.
            Parser.ParseAlarmTimeWithComma("&", out var noTimes);

            Assert.Equal(new[]
            {
                "叫醒1      : 开始时间=07:00 叫醒周期=5分钟 叫醒次数=3 叫醒天数=2天",
                "叫醒3      : 开始时间=08:30 叫醒周期=10分钟 叫醒次数=2 叫醒天数=1天",
            }, alarms);
            Assert.Equal("07:00、08:30", times);
            Assert.Equal("", noTimes);
        }

        [Fact]
        public void RecordQueriesSplitIntoRowsAndFields()
        {
            // The whitespace-only row is dropped, and the other rows split on ','.
            Parser.ParseCallRecord("1,801,802& &2,803,0755", out var calls);
            // Clock rows split only on '*', so the alarm part keeps its commas and a row without
            // '*' yields one field.
            Parser.ParseExtenClock("801,G1*07:00,x,5,2,t,3&802,G2", out var clocks);
            // The trailing " " row is dropped. A null input gives an empty list rather than null.
            Parser.ParseExtenDnd("801*G1*1*22:00*07:00& ", out var dnds);
            Parser.ParseExtenDnd(null, out var noDnds);

            Assert.Equal(new[] { "1|801|802", "2|803|0755" }, calls.Select(Join));
            Assert.Equal(new[] { "801,G1|07:00,x,5,2,t,3", "802,G2" }, clocks.Select(Join));
            Assert.Equal(new[] { "801|G1|1|22:00|07:00" }, dnds.Select(Join));
            Assert.Empty(noDnds);
        }

        [Fact]
        public void SetHistoryTurnsEachOperationIntoItsTexts()
        {
            // Log rows are '&'-separated. Each row splits on '*' into number, time, address,
            // operator and a "type:args" operation, and each known type becomes a title and detail
            // pair.
            Parser.ParseSetHistory(string.Join("&",
                "1*2026-01-01*10.0.0.1*op1*exten_DND:set,,",
                "2*t*ip*op2*joingroup:Sales,0",
                "3*t*ip*op3*Otscstatus:op3,801,login",
                "4*t*ip*op4*group_create:G,3,0,1",
                "5*t*ip*op5*exten_permission:4",
                "6*t*ip*op6*unknown:x",
                "7*t*ip*too few"), out var rows);

            // The last row has too few fields and is dropped, so seven rows give six.
            Assert.Equal(6, rows.Count);
            var r = rows.Cast<string[]>().ToList();
            // Empty do-not-disturb times are shown as the permanent period.
            Assert.Equal(new[] { "1", "2026-01-01", "10.0.0.1", "op1", "设置分机免打扰", "免打扰有限期为: 永久" }, r[0]);
            // The 0 after the group name is shown as the "yes" answer for keeping the dial right.
            Assert.Equal(new[] { "分机加入组\"Sales\"", "加入组: Sales\r\n保留分机拨号权限: 是" }, r[1].Skip(4));
            Assert.Equal(new[] { "话务员op3登录", "话务员: op3\r\n绑定分机: 801\r\n操作: 登录" }, r[2].Skip(4));
            Assert.Equal("创建组: G\r\n权限为: 市话\r\n允许外线呼入: 否\r\n允许组内分机互拨: 是", r[3][5]);
            Assert.Equal("设置分机拨号权限为: 国内长途", r[4][4]);
            // An unknown operation type still yields a row, with a null title.
            Assert.Null(r[5][4]);
        }

        private static string Join(Array a) => string.Join("|", a.Cast<string>());
    }
}
