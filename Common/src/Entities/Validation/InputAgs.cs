using Common.Entities.Parking;
using Common.Entities.Query;

namespace Common.Entities.Validation
{
    /// <summary>
    /// Arguments of one pass through a lane as the in/out validation sees them: the plate read,
    /// the lane, the car's grants and its entry/exit record (or the nested-area one).
    /// </summary>
    public class InputAgs
    {
        public PlateResult Plateinfo { get; set; }
        public ParkGate GateInfo { get; set; }
        public ParkGrant CardInfo { get; set; }
        public ParkGrant LastCardInfo { get; set; }
        public ParkIORecord IORecord { get; set; }
        public ParkIORecord NestAreaIORecord { get; set; }
    }
}
