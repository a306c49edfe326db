// 替身：PeldaNia 框架的事件系统（PeldaNia.Event），只含 src/ 用到的基类 BaseEventArgs：事件参数都从它派生。
using System;

namespace PeldaNia.Event
{
    public abstract class BaseEventArgs : EventArgs
    {
    }
}
