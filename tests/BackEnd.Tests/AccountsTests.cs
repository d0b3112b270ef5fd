/*
 * Tests account and login-load services, each against a database reset by the constructor before
 * every test. InitLocally seeds company, village, park and an admin through CompanyServices;
 * AddRole, Mapping and ParkCpid then build roles and user-role rows for the one park's company.
 * ModuleCodes reads the same SystemModule.xml the seeding used, so granted and checked rights come
 * from one list. Other tests fill tables through UpdateModelStateService, as the platform sync
 * does, then read them back through the services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Entities;
using Common.Services;
using Framework.Common.PlatformDataSync;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Users, roles and rights, the first-run paths (local init, default administrator) and the park
    /// data loaded at login (the services ShareData calls), through the services as 006's screens call
    /// them, each on a fresh database.
    /// </summary>
    public class AccountsTests
    {
        /// <summary>
        /// Both InitLocally and ModuleCodes read this file, so the admin's granted rights and the
        /// list the tests check against always match.
        /// </summary>
        private static readonly string ModuleFile = Path.Combine(AppContext.BaseDirectory, "SystemModule.xml");

        public AccountsTests()
        {
            // xUnit builds a new instance for each Fact, so every test starts from an empty
            // "accounts" database; the Single() calls on parks depend on that.
            TestDatabase.UseFresh("accounts");
        }

        /// <summary>
        /// InitFromLocalControl's call: village, company, admin/888888 and the module file beside the program.
        /// </summary>
        private static SysUser InitLocally()
        {
            string errorMsg;
            // errorMsg is passed as the assertion message, so a failed init reports the service's
            // own reason.
            Assert.True(CompanyServices.InitSystemDefaultCompanyCS("测试花园小区", "测试花园小区公司", "admin", "888888", ModuleFile, out errorMsg), errorMsg);
            return SysUserServices.QuerySysUserByUserAccount("admin");
        }

        private static List<string> ModuleCodes()
        {
            // Each child of the root must carry a ModuleID attribute; one without it makes .Value
            // throw a NullReferenceException.
            return XDocument.Load(ModuleFile).Root.Elements().Select(e => e.Attribute("ModuleID").Value).ToList();
        }

        /// <summary>
        /// A new role of the park's company holding the given codes, saved as RoleEditWin and RoleManageControl do.
        /// </summary>
        private static SysRoles AddRole(string name, params string[] codes)
        {
            // CPID ties the role to the park's company, as the screens do; ParkCpid requires
            // exactly one park.
            SysRoles role = new SysRoles { RoleName = name, CPID = ParkCpid() };
            Assert.True(SysRolesServies.AddSysRole(role));
            // One authorize row per code, each with a new 32-digit hex RecordID ("N" format), and
            // the code reused as ModuleName.
            Assert.True(SysRoleAuthorizeServices.Add(codes.Select(c => new SysRoleAuthorize { RecordID = Guid.NewGuid().ToString("N"), RoleID = role.RecordID, ModuleID = c, ModuleName = c, IsSystemDefault = true }).ToList()));
            return role;
        }

        private static string ParkCpid()
        {
            // Single() throws on zero or several parks, so this helper only works after
            // InitLocally or a one-park sync.
            BaseParkinfo park = ParkingServices.QueryAllParking().Single();
            // The company is reached park to village to CPID; parks carry no company id of their
            // own here.
            return VillageServices.QueryVillageByRecordId(park.VID).CPID;
        }

        private static SysUserRolesMapping Mapping(SysUser user, SysRoles role)
        {
            return new SysUserRolesMapping { RecordID = Guid.NewGuid().ToString("N"), UserRecordID = user.RecordID, RoleID = role.RecordID };
        }

        [Fact]
        public void Local_first_run_creates_company_village_park_and_admin_who_logs_in_with_the_MD5_password()
        {
            SysUser admin = InitLocally();

            // LoginControl compares the stored password with MD5.Encrypt of the typed one.
            Assert.NotNull(admin);
            // Checking a neighbouring password as well shows the stored hash depends on the typed
            // text and is not a fixed value.
            Assert.Equal(MD5.Encrypt("888888"), admin.Password);
            Assert.NotEqual(MD5.Encrypt("888889"), admin.Password);
            Assert.Equal(YesOrNo.Yes, admin.IsDefaultUser);
            BaseParkinfo park = ParkingServices.QueryAllParking().Single();
            BaseVillage village = VillageServices.QueryVillageByRecordId(park.VID);
            Assert.Equal("测试花园小区", village.VName);
            Assert.Equal("测试花园小区公司", CompanyServices.QueryCompanyByRecordId(village.CPID).CPName);
            Assert.Equal("测试花园小区公司", CompanyServices.QueryByParkingId(park.PKID).CPName);
            // The admin and the village share one company, which the role and user helpers rely
            // on.
            Assert.Equal(admin.CPID, village.CPID);
        }

        [Fact]
        public void Admin_role_holds_every_module_and_a_smaller_role_is_refused_the_rest()
        {
            SysUser admin = InitLocally();
            List<string> codes = ModuleCodes();
            // The code is passed as the message, so a failure names the module the admin lacks.
            Assert.All(codes, code => Assert.True(SysRoleAuthorizeServices.CheckUserAuthorize(admin.RecordID, code), code));

            // The cashier gets a parent code and one of its children; the next checks show the
            // parent grants no sibling children.
            SysRoles cashier = AddRole("收费员", "PK0104", "PK010403");
            SysUser user = new SysUser { RecordID = Guid.NewGuid().ToString("N"), UserAccount = "shoufei", UserName = "收费员甲", Password = MD5.Encrypt("1"), CPID = admin.CPID, DisPlayFeeScale = 1 };
            Assert.True(SysUserServices.Add(user, new List<SysUserRolesMapping> { Mapping(user, cashier) }));

            Assert.True(SysRoleAuthorizeServices.CheckUserAuthorize(user.RecordID, "PK010403"));
            // Every code in the module file except the two granted ones is refused.
            Assert.All(codes.Except(new[] { "PK0104", "PK010403" }), code => Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(user.RecordID, code), code));

            // A deleted role grants nothing any more.
            SysRolesServies.DeleteRoleByRecordId(cashier.RecordID);
            // Only the role is deleted; the user's mapping row is left, yet the right is no longer
            // granted.
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(user.RecordID, "PK010403"));
        }

        [Fact]
        public void Saving_a_roles_rights_again_replaces_them_and_saving_none_clears_them()
        {
            InitLocally();
            SysRoles role = AddRole("值班员", "PK0101", "PK010103", "PK010104");

            // A second Add for the same role replaces its three codes rather than appending, as
            // the next assertion shows.
            Assert.True(SysRoleAuthorizeServices.Add(new List<SysRoleAuthorize> { new SysRoleAuthorize { RecordID = Guid.NewGuid().ToString("N"), RoleID = role.RecordID, ModuleID = "PK0104", IsSystemDefault = true } }));
            Assert.Equal(new[] { "PK0104" }, SysRoleAuthorizeServices.QuerySysRoleAuthorizeByRoleId(role.RecordID).Select(a => a.ModuleID));

            // Del takes the role id and removes all of that role's rows.
            Assert.True(SysRoleAuthorizeServices.Del(role.RecordID));
            Assert.Empty(SysRoleAuthorizeServices.QuerySysRoleAuthorizeByRoleId(role.RecordID));
        }

        [Fact]
        public void User_added_then_updated_gets_the_new_roles_and_keeps_a_password_left_blank()
        {
            SysUser admin = InitLocally();
            SysRoles first = AddRole("一号角色", "PK0101");
            SysRoles second = AddRole("二号角色", "PK0104");
            SysUser user = new SysUser { RecordID = Guid.NewGuid().ToString("N"), UserAccount = "caozuo", UserName = "操作员", Password = MD5.Encrypt("123"), CPID = admin.CPID, AddUserRecordId = admin.RecordID, DisPlayFeeScale = 0.8m };
            Assert.True(SysUserServices.Add(user, new List<SysUserRolesMapping> { Mapping(user, first) }));

            // SysUserEditWin sends an empty password when the box is left blank.
            user.UserName = "操作员乙";
            user.Password = string.Empty;
            // Update with a mapping to the second role replaces the first mapping, leaving exactly
            // one.
            Assert.True(SysUserServices.Update(user, new List<SysUserRolesMapping> { Mapping(user, second) }));

            Assert.Equal(new[] { "二号角色" }, SysRolesServies.QuerySysRolesByUserId(user.RecordID).Select(r => r.RoleName));
            SysUser stored = SysUserServices.QuerySysUserByParkingId(ParkingServices.QueryAllParking().Single().PKID).Single(u => u.RecordID == user.RecordID);
            Assert.Equal("操作员乙", stored.UserName);
            Assert.Equal(MD5.Encrypt("123"), stored.Password);
            // 0.8 is stored and read back as a decimal without rounding.
            Assert.Equal(0.8m, stored.DisPlayFeeScale);
            Assert.Equal(second.RecordID, SysUserServices.QuerySysUserRolesMappingByUserId(user.RecordID).Single().RoleID);

            // Deleting the user also removes the rights reached through its mapping, as the final
            // check shows.
            Assert.True(SysUserServices.Delete(user.RecordID));
            Assert.Null(SysUserServices.QuerySysUserByUserAccount("caozuo"));
            Assert.False(SysRoleAuthorizeServices.CheckUserAuthorize(user.RecordID, "PK0104"));
        }

        [Fact]
        public void Downloaded_park_without_users_gets_the_default_admin_as_LoginControl_asks()
        {
            // The platform download leaves company, village and park, but no user.
            UpdateModelStateService sync = new UpdateModelStateService();
            // The three synced rows chain cp1, then v1, then pk1, which the lookups below follow.
            sync.UpdateBaseCompany(new List<BaseCompany> { new BaseCompany { CPID = "cp1", CPName = "平台公司" } });
            sync.UpdateBaseVillage(new List<BaseVillage> { new BaseVillage { VID = "v1", VName = "平台小区", CPID = "cp1" } });
            sync.UpdateBaseParkinfo(new List<BaseParkinfo> { new BaseParkinfo { PKID = "pk1", PKName = "平台车场", VID = "v1" } });
            // The sync creates no user, the state in which LoginControl asks for the default
            // admin.
            Assert.Empty(SysUserServices.QuerySysUserAll());

            BaseVillage village = VillageServices.QueryVillageByRecordId(ParkingServices.QueryAllParking().Single().VID);
            BaseCompany company = CompanyServices.QueryCompanyByRecordId(village.CPID);
            company.UserAccount = "admin";
            company.UserPassword = "888888";
            Assert.True(SysUserServices.AddDefaultUserCS(company, village, "SystemModule.xml"));

            SysUser admin = SysUserServices.QuerySysUserAll().Single();
            Assert.Equal(MD5.Encrypt("888888"), admin.Password);
            Assert.All(ModuleCodes(), code => Assert.True(SysRoleAuthorizeServices.CheckUserAuthorize(admin.RecordID, code), code));
            // The new admin is found by park id, through the pk1 to v1 to cp1 chain.
            Assert.Equal(admin.RecordID, SysUserServices.QuerySysUserByParkingId("pk1").Single().RecordID);
        }

        [Fact]
        public void Login_load_finds_the_one_park_with_its_village_and_the_dictionaries_rows()
        {
            SysUser admin = InitLocally();
            BaseParkinfo park = ParkingServices.QueryAllParking().Single();
            UpdateModelStateService sync = new UpdateModelStateService();
            // Area, booth and lane chain a1, then b1, then g1; the booth and lane are found by
            // park only through that chain.
            sync.UpdateParkArea(new List<ParkArea> { new ParkArea { AreaID = "a1", AreaName = "地面", PKID = park.PKID } });
            sync.UpdateParkBox(new List<ParkBox> { new ParkBox { BoxID = "b1", BoxName = "东岗亭", AreaID = "a1" } });
            sync.UpdateParkGate(new List<ParkGate> { new ParkGate { GateID = "g1", GateName = "东入口", BoxID = "b1" } });
            sync.UpdateParkCarModel(new List<ParkCarModel> { new ParkCarModel { CarModelID = "m1", CarModelName = "小车", PKID = park.PKID } });
            sync.UpdateParkCarType(new List<ParkCarType> { new ParkCarType { CarTypeID = "t1", CarTypeName = "临时车", PKID = park.PKID } });

            // ShareData itself cannot run here: its static field MainWindow is a WPF Window, so its type
            // initializer needs PresentationFramework, which Linux does not have. These are the calls
            // InitLoginData makes, in its order, with what it keys each dictionary by.
            List<BaseParkinfo> parks = ParkingServices.QueryAllParking();
            // Exactly one park, as InitLoginData expects.
            Assert.Single(parks);
            BaseVillage village = VillageServices.QueryVillageByRecordId(parks[0].VID);
            Assert.Equal("测试花园小区", village.VName);
            Assert.Equal(new[] { "a1" }, ParkAreaServices.GetParkAreaByParkingId(park.PKID).Select(a => a.AreaID));
            Assert.Equal(new[] { "b1" }, ParkBoxServices.QueryByParkingID(park.PKID).Select(b => b.BoxID));
            Assert.Equal(new[] { "g1" }, ParkGateServices.QueryByParkingId(park.PKID).Select(g => g.GateID));
            // Only the admin from InitLocally is linked to the park.
            Assert.Equal(new[] { admin.RecordID }, SysUserServices.QuerySysUserByParkingId(park.PKID).Select(u => u.RecordID));
            Assert.Equal(new[] { "m1" }, ParkCarModelServices.QueryByParkingId(park.PKID).Select(m => m.CarModelID));
            Assert.Equal(new[] { "t1" }, ParkCarTypeServices.QueryParkCarTypeByParkingId(park.PKID).Select(t => t.CarTypeID));
        }

        [Fact]
        public void Park_car_bits_are_the_sum_of_its_top_level_areas()
        {
            InitLocally();
            BaseParkinfo park = ParkingServices.QueryAllParking().Single();
            // a1 has no MasterID (null), a2 an empty one, and a3 is a child of a1.
            new UpdateModelStateService().UpdateParkArea(new List<ParkArea>
            {
                new ParkArea { AreaID = "a1", PKID = park.PKID, CarbitNum = 50 },
                new ParkArea { AreaID = "a2", PKID = park.PKID, CarbitNum = 30, MasterID = "" },
                new ParkArea { AreaID = "a3", PKID = park.PKID, CarbitNum = 10, MasterID = "a1" }
            });

            // UpdateCarBit recomputes the park's CarBitNum from its areas.
            ParkingServices.UpdateCarBit(park.PKID);

            // 50 (a1) + 30 (a2) = 80; a3's 10 is left out because it has a master, and both null
            // and empty MasterID count as top-level.
            Assert.Equal(80, ParkingServices.QueryAllParking().Single().CarBitNum);
        }
    }
}
