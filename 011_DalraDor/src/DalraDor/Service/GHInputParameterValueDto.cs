/*
 * One value to apply, matched by Id, or by Name as a fallback.
 */
using System;

namespace DalraDor.Service
{
    public class GHInputParameterValueDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
