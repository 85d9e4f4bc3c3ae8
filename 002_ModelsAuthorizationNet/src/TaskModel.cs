/*
 * Plain holder for a Date, Supject, Nots and CategoryTaskName, with no logic or validation.
 */
using System;
using System.Web;

namespace Models.Authorization_Net
{
    public class TaskModel
    {
        public DateTime Date { get; set; }
        public string Supject { get; set; }
        public string Nots { get; set; }
        public string CategoryTaskName { get; set; }
    }
}
