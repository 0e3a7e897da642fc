/*
 * Holds an employee's presentational data (name, photo sprite and gender presentation), keyed by
 * the same EmployeeId type that TeamEmployee uses for its skill data.
 */
using UnityEngine;

namespace DORNEMEX {
    public class TeamEmployeeInfo {
        public EmployeeId id;

        public string name;

        public Sprite photo;

        public GenderPresentation genderPresentation;

        public TeamEmployeeInfo() {

        }

        public TeamEmployeeInfo(EmployeeId employee_id, string n, Sprite p, GenderPresentation gender_presentation) {
            id = employee_id;
            name = n;
            photo = p;
            genderPresentation = gender_presentation;
        }
    }
    
}
