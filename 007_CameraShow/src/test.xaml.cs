/*
 * Demo window that binds a list of three User items to listUsers and, when a row's button is
 * clicked, shows that row's name and age. The clicked button's DataContext is the User its row
 * displays.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;



namespace CameraShow
{
    public class User
    {
        private String name;
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        private int age;
        public int Age
        {
            get { return age; }
            set { age=value; }
        }
        
        /// <summary>
        /// Lets item controls without a template show the name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }




    public partial class test : Window
    {

        public test()
        {
            InitializeComponent();
            List<User> items = new List<User>();
            items.Add(new User() { Name = "John Doe", Age = 42 });
            items.Add(new User() { Name = "Jane Doe", Age = 39 });
            items.Add(new User() { Name = "Sammy Doe", Age = 13 });

            this.listUsers.ItemsSource = items;



        }
        private void listButtonClick(object sender, RoutedEventArgs e)
        {
            User user = (sender as Button).DataContext as User;

            MessageBox.Show(user.Name + " " +user.Age);
        }
    }
}
