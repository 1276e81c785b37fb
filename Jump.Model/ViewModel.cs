/*
 * Group lists of classes, members, registrations and TempModel rows. MCustSave holds a single
 * member, and RegModel carries three of the same kinds of list.
 */
using System.Collections.Generic;

namespace Jump.Model
{
    public class ViewModel
    {
        public List<MCodeItem> MCodeItems { get; set; }
        public List<MCustomer> MCustomers { get; set; }
        public MCustomer MCustSave { get; set; }
        public List<MCustomer> TempCust { get; set; }
        public List<MCustReg> MCustRegs { get; set; }
        public List<TempModel> TempQrys { get; set; }
    }

    public class RegModel
    {
        public List<MCodeItem> MCodeItems { get; set; }
        public List<MCustomer> MCustomers { get; set; }
        public List<TempModel> Temp_Qrys { get; set; }
    }
}
