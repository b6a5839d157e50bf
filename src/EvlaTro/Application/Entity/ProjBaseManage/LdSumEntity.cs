/*
 * Holds one row of road-section mileage totals, split three ways: by administrative class, by
 * technical grade and by surface type, plus an overall total. Every field is a non-nullable
 * decimal, so a total that is never set reads as 0, not null.
 */
namespace EvlaTro.Application.Entity.ProjBaseManage
{
    /// <summary>
    /// 路段里程汇总（公里）：行政等级 国/省/县/乡/专用/村道，技术等级 高速/一至四级/等外，路面类型 沥青/水泥/简易/砂石/石质/砖铺/无路面，Ldzlc 总里程
    /// </summary>
    public class LdSumEntity
    {
        public decimal Gdlc { get; set; }
        public decimal Sdlc { get; set; }
        public decimal Xdlc { get; set; }
        public decimal Ydlc { get; set; }
        public decimal Zdlc { get; set; }
        public decimal Cdlc { get; set; }
        public decimal Gslc { get; set; }
        public decimal Yijilc { get; set; }
        public decimal Erjilc { get; set; }
        public decimal Sanjilc { get; set; }
        public decimal Sijilc { get; set; }
        public decimal Dwailc { get; set; }
        public decimal Lqinglc { get; set; }
        public decimal Shnilc { get; set; }
        public decimal Jyilc { get; set; }
        public decimal Shshilc { get; set; }
        public decimal Shzhilc { get; set; }
        public decimal Zhpulc { get; set; }
        public decimal Wlumianlc { get; set; }
        public decimal Ldzlc { get; set; }
    }
}
