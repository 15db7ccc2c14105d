/*
 * A menu entry: a title and the page type it stands for.
 */
using System;

namespace CloudMaster.Models
{
    public class MasterdetailPageItems
    {
        public string Title { get; set; }
        public Type TargetType { get; set; }
    }
}
