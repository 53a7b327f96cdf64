namespace ALTALIX.neibu.zhanquan.lib
{
    /// <summary>
    /// 数据输出状态改变触发的事件句柄
    /// </summary>
    /// <param name="datas"></param>
    /// <param name="event_type"></param>
    public delegate void dataout_interrup(object datas, string event_type);
}
