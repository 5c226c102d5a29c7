/*
 * GetRoles splits a Roles value's text at ", " into names; GetRolenames returns every name the
 * Roles enum declares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using briberia.Models;

namespace briberia.Core
{
    public class RolesParser
    {
        public List<string> GetRoles(Roles input)
        {
            return input.ToString().Split(", ").ToList();
        }

        public List<string> GetRolenames()
        {
            return Enum.GetNames(typeof(Roles)).ToList();
        }
    }
}
