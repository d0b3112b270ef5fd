/*
 * Argument bags passed along with door access events. They carry capture time, face image data,
 * temperature, device and person references, and visitor state. Reference fields default to null,
 * so consumers must check them.
 */
using Common.Entities;
using Common.Entities.Door;
using Common.Entities.WX;
using Common.Services;
using System;

namespace Framework.Common.Model
{
    public class DoorInputArgs
    {
        public DateTime TargetTime;
        public byte[] FaceImageBuffer;
        public string FaceImageName { get; set; }
        public decimal Temperature { get; set; }
        /// <summary>
        /// Defaults: PassType 1 and Confidencelevel 1.0f, used unless the creator overrides them.
        /// </summary>
        public int PassType = 1;
        public float Confidencelevel = 1.0f;
        public Door.CreitCard CreitCard { get; set; }
       
        public DoorDevice Device = null;
        public DoorEmployee Employee = null;
        public bool IsVisitor = false;
        public bool IsconfirmOpen = false;
        public VisitorInfo VisitorInfo = null;
    }

    public class ImageRegArgs
    {
        public DateTime TargetTime { get; set; }
     
        public DoorDevice Device = null;
        public DoorEmployee Employee = null;

    }
}
