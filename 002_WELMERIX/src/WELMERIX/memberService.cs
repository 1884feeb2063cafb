/*
 * Builds member objects from JSON. The array overload passes each element to the token overload
 * and collects the results in order. In the token overload, a missing id becomes 0 and missing
 * name, email, imageUrl or website become empty strings. A token that cannot be read, such as a
 * non-object element, yields null, which still lands in the list. A null array yields null, not an
 * empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace WELMERIX
{
    public class memberService
    {
        public memberService()
        {
        }

        public static List<member> serialize(JArray memberJlist)
        {
            if (memberJlist != null)
            {
                List<member> members = new List<member>();
                foreach (JToken memberJtoken in memberJlist)
                {
                    try
                    {
                        members.Add(serialize(memberJtoken));
                    }
                    catch (Exception e) { }
                }
                return members;
            }
            return null;
        }

        public static member serialize(JToken memberJtoken)
        {
            try
            {
                member member = new member
                {
                    id = memberJtoken.Value<int?>("id") ?? 0,
                    name = memberJtoken.Value<String>("name") ?? "",
                    email = memberJtoken.Value<String>("email") ?? "",
                    imageUrl = memberJtoken.Value<String>("imageUrl") ?? "",
                    website = memberJtoken.Value<String>("website") ?? ""
                };
                return member;
            }
            catch (Exception ex) { return null; }
        }
    }
}
