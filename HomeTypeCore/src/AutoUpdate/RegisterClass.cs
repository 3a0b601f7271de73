// AutoUpdate.RegisterClass: the client's licence registration (machine code and registration check).
using System;
using System.Security.Cryptography;
using System.Text;

namespace AutoUpdate
{
    public class RegisterClass
    {
        // The machine code shown to the user: the MD5 of the system id as eight groups of four upper-case hex
        // digits, e.g. "" gives "D41D-8CD9-8F00-B204-E980-0998-ECF8-427E".
        public string CreateMachineCode(string sysid)
        {
            string hex = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(sysid)));
            StringBuilder code = new StringBuilder();
            for (int i = 0; i < hex.Length; i += 4)
            {
                code.Append(i == 0 ? "" : "-").Append(hex, i, 4);
            }
            return code.ToString();
        }

        // The licence check. The vendor's key scheme is not part of this code, so no registration code passes.
        public bool RegistIt(string machineCode, string sCode)
        {
            return false;
        }
    }
}
